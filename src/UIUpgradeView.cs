/*
 * Lists up to ten not-yet-owned upgrades in a scroll view next to a buy-all button. Start finds
 * the content container, loads the row prefab and subscribes to the upgrader, so every upgrader
 * update rebuilds the list through Init. Init also records minPrice, and Update enables buy-all
 * whenever the player has at least that many coins.
 */
using UnityEngine;

public class UIUpgradeView : MonoBehaviour
{
    private Transform _container;
    private GameObject _UpgradeRowReferenceGO;
    private Upgrader _upgrader;

    // Use this for initialization
    void Start()
    {
        _container = transform.Find("Scroll View").Find("Viewport").Find("Content");
        _UpgradeRowReferenceGO = Resources.Load<GameObject>("UI/Prefabs/UpgradeRow");
        _upgrader = Game.instance.upgrader;
        _upgrader.RegisterOnUpdateUpgradeHandler(OnUpgraderUpdate);
        BuyAllButton.onClick.AddListener(BuyAllClick);
        Init();
    }

    public UnityEngine.UI.Button BuyAllButton;

    // Update is called once per frame
    void Update()
    {
        BuyAllButton.interactable = Game.instance.coins >= minPrice;

    }

    void Init()
    {

        // Old rows are cleared first so each rebuild does not stack duplicates.
        Scripts.Data.Utils.ClearChildren(_container);

        int count = 0;
        // Only the first ten are shown. If nothing is left to buy, no price is low enough.
        minPrice = double.PositiveInfinity;
        foreach (Upgrade upg in _upgrader.NonOwnedUpgrades)
        {
            if (count < 10)
            {
                if (count == 0)
                {
                    // minPrice is the price of the first upgrade in NonOwnedUpgrades order.
                    minPrice = upg.price;
                }

                GameObject upgradeRowGameObject = Instantiate(_UpgradeRowReferenceGO, _container);
                UIUpgradeRow upgradeRow = upgradeRowGameObject.GetComponent<UIUpgradeRow>();
                upgradeRow.Init(upg);
                count++;
            }
            else
            {
                break;
            }
            
        }
    }

    void BuyAllClick()
    {
        // No manual refresh follows; the rebuild runs when the upgrader raises its update event.
        _upgrader.BuyAllUpgrades();
    }

    void OnUpgraderUpdate()
    {
        Init();
    }

    double minPrice = 0;
}
