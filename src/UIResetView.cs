/*
 * Runs the world-reset screen: lists purchasable mutagen upgrades, shows mutagen stats and resets
 * the game from the destroy button. Start loads the row prefab, registers OnMUpgraderUpdate so the
 * list rebuilds when mutagen upgrades change, and builds it once. Update rewrites the stat labels
 * every frame, and Lock and Unlock swap the locker with the stats and button.
 */
using Scripts.Data;
using UnityEngine;
using UnityEngine.UI;

public class UIResetView : MonoBehaviour
{
    public static UIResetView instance;
    public Text mutagenText;
    public Text multiplierProfitText;
    public Text profitText;
    public Text newMutagenText;
    public Button destroyButton;
    public GameObject locker;
    public GameObject statsContainer;
    public GameObject bigButtonContainer;

    GameObject _MUpgradeRowReferenceGO;
    Upgrader _upgrader;
    Transform _container;
    double minPrice;
    /// <summary>
    /// Counts down every frame and goes negative; a warning can only show while it is at or below
    /// zero.
    /// </summary>
    float dontResetTimer;

    void Start()
    {
        instance = this;

        _container = transform.Find("Bottom Part").Find("Scroll View").Find("Viewport").Find("Content");
        _MUpgradeRowReferenceGO = Resources.Load<GameObject>("UI/Prefabs/MutagenUpgradeRow");
        _upgrader = Game.instance.upgrader;
        _upgrader.RegisterOnUpdateMUpgradeHandler(OnMUpgraderUpdate);
        destroyButton.onClick.AddListener(BigBang);

        locker.SetActive(false);
        Init();
    }

    void Init()
    {
        Utils.ClearChildren(_container);
        
        int count = 0;
        foreach (MutagenUpgrade upgrade in _upgrader.NonOwnedMUpgrades)
		{
            // At most the first ten non-owned upgrades get a row; iteration stops at the eleventh.
            if (count < 10)
            {
                if (count == 0)
                {
                    minPrice = upgrade.price;
                }
                GameObject rowGO = Instantiate(_MUpgradeRowReferenceGO, _container);
                rowGO.GetComponent<UIMUpgradeRow>().Init(upgrade);
                count++;
            }
            else
            {
                break;
            }
		}

        multiplierProfitText.text = "+" + Data.GetValue(_upgrader.MutagenMult) + "%";
    }

    void Update()
    {
        dontResetTimer -= Time.deltaTime;
        
        // The shown profit bonus is mutagen times MutagenMult, formatted by Data.GetValue.
        profitText.text = "+" + Data.GetValue(Game.instance.mutagen * _upgrader.MutagenMult) + "%";
        mutagenText.text = Data.GetValue(Game.instance.mutagen);
        newMutagenText.text = Localization.instance.Get("newMutagensInDestruction", Data.GetValue(Game.instance.newMutagen)).ToUpper();
    }


    void BigBang()
    {
        // While tutorial step 16 is relevant, the reset goes ahead without the low-mutagen
        // warning.
        if (Tutorial.GetInstance().IsStepRelevant(16))
        {
            Tutorial.GetInstance().SetProgress(16);
        }
        else
        {
            // With 100 mutagen, 20 new mutagen is under 25, so the warning shows and the timer is
            // set to 60; pressing again within 60 seconds skips the check and resets.
            if (dontResetTimer <= 0 && Game.instance.newMutagen < Game.instance.mutagen * 0.25)
            {
                dontResetTimer = 60;
                Game.instance.uiController.ShowDialog(Localization.instance.Get("dontResetWorldRecomendation"));
                return;
            }
        }

        Game.instance.ResetGame();
        // Clearing the timer lets the next low-mutagen reset warn again at once.
        dontResetTimer = 0;
    }

    void OnMUpgraderUpdate()
    {
        Init();
    }

    public void Lock()
    {
        locker.SetActive(true);
        statsContainer.SetActive(false);
        bigButtonContainer.SetActive(false);
        Lockable.Lock();
    }

    public void Unlock()
    {
        locker.SetActive(false);
        statsContainer.SetActive(true);
        bigButtonContainer.SetActive(true);
        Lockable.Unlock();
    }
}
