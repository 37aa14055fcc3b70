/*
 * Drives one row in a biome list. Init finds the child widgets by name, loads a thumbnail, and
 * subscribes to the biome's data updates and to the UI controller's mod changes. The controller's
 * mod value goes both to the cost lookup and to IncreseLevels. OnModeChanged stores that cost in
 * price, and Update checks it against the player's coins each frame while also refreshing the
 * progress bar and the countdown. Clicking an unselected row hands its biome to both planet views,
 * and OnDestroy removes the subscriptions.
 */
using System;
using Scripts.Data;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIBiomeRow : MonoBehaviour, IPointerClickHandler
{
	// Data
	private Text levelText;
	private Text titleText;
	private Text priceText;
	private Text profitText;
	private Text timeText;
	private Image thumbImage;
	private Button button;
	private Slider progressBar;

	Sprite _defaultFaceSprite;
	public Sprite selectedFaceSprite;

	private Biome _biome;
	bool _selected = false;

	/// <summary>
	/// There is no getter. The setter swaps the row background between selectedFaceSprite and the
	/// sprite captured in Init.
	/// </summary>
	public bool selected {
		set { 
			_selected = value;
			GetComponent<Image>().sprite = _selected ? selectedFaceSprite : _defaultFaceSprite;
		}
	}

	public Biome biome {
		get { 
			return _biome;
		}
	}

	float dt;

	public void Init(Biome biome)
	{
		// Init must run before selected is first set, or deselecting would assign a null sprite.
		_defaultFaceSprite = GetComponent<Image> ().sprite;
		_biome = biome;
		_biome.RegisterOnUpdateData(UpdateState);

		button = transform.Find("Button").GetComponent<Button>();
		button.onClick.AddListener(OnIncreaseButtonClick);

		levelText = transform.Find("Level").GetComponent<Text>();

		priceText = transform.Find("Button").Find("Text").GetComponent<Text>();

		titleText = transform.Find("Title").GetComponent<Text>();

		profitText = transform.Find("Coins").Find("Value").GetComponent<Text>();

		timeText = transform.Find("Time").Find("Value").GetComponent<Text>();

		progressBar = transform.Find("Progress Bar").GetComponent<Slider>();
		thumbImage = transform.Find("Thumb Holder").Find("Thumb").GetComponent<Image>();

		// The path uses the enum index plus one and the Variation, so enum value 0 with variation
		// 2 loads "Sprites/Animals Border/1.2". A missing sprite hides the thumb with a fully
		// transparent colour.
		Sprite biomeSprite = Resources.Load<Sprite>("Sprites/Animals Border/" + ((int)_biome.eBiome + 1) + "." + _biome.Variation);

		if (biomeSprite != null)
		{
			thumbImage.sprite = biomeSprite;
		}
		else
		{
			thumbImage.color = new Color(0, 0, 0, 0);
		}

		GameObject Canvas = GameObject.Find("Canvas");
		UIController uiController = Canvas.GetComponent<UIController>();
		uiController.RegisterOnModChanged(OnModeChanged);

		gameObject.name = "Biome Row (" + biome.name + ")";
		UpdateState();
	}

	void Update()
	{
		dt += Time.deltaTime;
		// The slider is refreshed at most about every 0.02 s, while the countdown and the button
		// state update every frame.
		if(dt > .02f)
		{
			// This is the fraction of the current profit period that has elapsed.
			progressBar.value = _biome.deltaProfitTime / _biome.profitTime;
			dt = 0;
		}

		timeText.text = Data.GetTime(_biome.profitTime - _biome.deltaProfitTime);

		button.interactable = Game.instance.coins >= price;
	}
		
	public void UpdateState()
	{
		if(_biome == null)
		{
			return;
		}
		levelText.text = Localization.instance.Get("level").Replace("%1", _biome.level.ToString());
		titleText.text = Localization.instance.Get("biomeName" + ((int)_biome.eBiome + 1));
		profitText.text = Data.GetValue(_biome.profit);
		timeText.text = Data.GetTime(_biome.profitTime);

		// Recomputes price after a level change, because the cost depends on the new level as well
		// as on mod.
		OnModeChanged(UIController.mod);
	}

	void OnPrifit()
	{
	}

	public void OnIncreaseButtonClick()
	{
		// Spends according to the same mod that set price, so the displayed cost matches the
		// purchase.
		_biome.IncreseLevels(UIController.mod);
		GameObject upgradeFX = GameObject.Instantiate(Resources.Load<GameObject>("UI/Prefabs/UpgradeFX"));
		// Passing false keeps the effect's local layout relative to the button.
		upgradeFX.GetComponent<RectTransform>().SetParent(button.transform, false);
	}

	double price = 0;

	void OnModeChanged(int mod)
	{
		price = _biome.getSeveralLevelsCost(mod);
		priceText.text = Data.GetValue(price);

		// This step can only disable the button; Update re-enables it once the coins reach price.
		if (price > Game.instance.coins)
		{
			button.interactable = false;
		}
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// Clicking the row that is already selected does nothing.
		if (!_selected) {
			PlanetViewController.instance.SetBiome (_biome);
			UIPlanetView.instance.SetBiome (_biome);
		}
	}

	void OnDestroy()
	{
		GameObject Canvas = GameObject.Find("Canvas");
		if (Canvas)
		{
			UIController uiController = Canvas.GetComponent<UIController>();
			uiController.UnRegisterOnModChanged(OnModeChanged);
		}
		
		_biome.UnRegisterOnProfit(OnPrifit);
		_biome.UnRegisterOnUpdateData(UpdateState);
	}
}
