/*
 * Shows one mutagen upgrade row. Init must supply the upgrade before Start runs, because Start
 * reads its price, kind and profit to fill the labels. The buy button passes the upgrade id to the
 * upgrader. Update enables the button only while the player's mutagen covers the price.
 */
using UnityEngine;
using UnityEngine.UI;
using Scripts.Data;

public class UIMUpgradeRow : MonoBehaviour {

	private MutagenUpgrade _upgrade;

	private Text titleText;
	private Text priceText;
	private Text descriptionText;
	private Button button;

	public void Init (MutagenUpgrade upgrade)
	{
		_upgrade = upgrade;
	}
	// Use this for initialization
	void Start () {
		button = transform.Find("Button").GetComponent<Button>();
		button.onClick.AddListener(OnBuyButtonClick);

		priceText = transform.Find("Button").Find("Text").GetComponent<Text>();
		titleText = transform.Find("Title").GetComponent<Text>();
		descriptionText = transform.Find("Description").GetComponent<Text>();

		priceText.text = Scripts.Data.Data.GetValue(_upgrade.price);

		// Both PROFIT and TIME put _upgrade.profit into the %1 placeholder; any other kind keeps
		// the prefab's title and description text.
		if(_upgrade.eUpgradeMutagen == EUpgradeMutagen.PROFIT)
		{
			titleText.text = Localization.instance.Get("multMutagenTitle");
			descriptionText.text = Localization.instance.Get("multMutagenDescr").Replace("%1", _upgrade.profit + "");
		} else if (_upgrade.eUpgradeMutagen == EUpgradeMutagen.TIME)
		{
			titleText.text = Localization.instance.Get("timeMutagenTitle");
			descriptionText.text = Localization.instance.Get("timeMutagenDescr").Replace("%1", _upgrade.profit + "");
		}
	}

	public void OnBuyButtonClick()
	{
		Game.instance.upgrader.BuyMUpgrade(_upgrade.id);
	}

	// Update is called once per frame
	void Update () {
		// Checked every frame, so the button turns on as soon as the mutagen reaches the price,
		// for example at 100 of 100.
		button.interactable = Game.instance.mutagen >= _upgrade.price;
	}
}
