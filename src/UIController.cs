/*
 * Runs the top-level UI: it shows one screen at a time out of the screens list, swaps the menu and
 * back buttons, and shows one-time tutorial dialogs on the first visit to some screens. It also
 * keeps a purchase multiplier that cycles 1, 10, 50, 100, is saved in PlayerPrefs under "mod", and
 * is announced to handlers added through RegisterOnModChanged. Start caches the coin and ruby
 * labels, registers UpdateState with Game to refresh them, and wires the buttons. OnDestroy
 * removes that registration. Escape and the back button both return to the planet screen with an
 * ad allowed.
 */
using Scripts.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class UIController : MonoBehaviour {

	/// <summary>
	/// Indexed by (int)EScreen in SelectScreen and GetScreenScript, so the list order must match
	/// the enum values.
	/// </summary>
	public List<GameObject> screens;
	public GameObject topPanel;
	public GameObject bottomPanel;
	public GameObject mainMenu;
	public GameObject selectPlanet;
	public GameObject menuButton;
	public GameObject backButton;

	/// <summary>
	/// Static so other classes can read it through the mod property without an instance; it stays 1
	/// until Start loads the saved value.
	/// </summary>
	static private int _mod = 1;

	private Text coinsText;
	private Text rubyText;

	private Text buttonModText;

	public delegate void OnModChangedHandler(int mod);
	/// <summary>
	/// Multicast delegate that is null while nothing is registered, which is why every call site
	/// checks it first.
	/// </summary>
	private OnModChangedHandler _onModeChangedDel;

	/// <summary>
	/// Dialog prefab loaded in Start; ShowDialog does nothing while this is null.
	/// </summary>
	private GameObject _dialogGO;

	// Use this for initialization
	private void Start () {
		_dialogGO = Resources.Load<GameObject>("UI/Prefabs/Dialog");

		// Transform.Find returns null for a wrong child name, so these chains depend on the exact
		// prefab hierarchy names.
		coinsText = transform.Find("Top Panel").Find("Coins (Text Icon)").Find("Value").GetComponent<Text>();
		rubyText = transform.Find("Top Panel").Find("Ruby (Text Icon)").Find("Value").GetComponent<Text>();

        // Data
        Game.instance.RegisterUpdateState(UpdateState);

        // Buttons
        Transform buttonModT = transform.Find("Top Panel").Find("Button Mod");
		
		menuButton.GetComponent<Button>().onClick.AddListener(onMenuClick);
		backButton.GetComponent<Button>().onClick.AddListener(onBackClick);
		buttonModT.GetComponent<Button>().onClick.AddListener(onModClick);
		buttonModText = buttonModT.Find("Text").GetComponent<Text>();

		// Init mod
		_mod = PlayerPrefs.GetInt("mod", _mod);
		// The label shows the multiplier prefixed with "x", for example "x10".
		buttonModText.text = "x" + _mod;        

		topPanel.SetActive(true);
		bottomPanel.SetActive(true);


    }

    void OnDestroy()
    {
        // Pairs with the RegisterUpdateState call in Start.
        Game.instance.UnRegisterUpdateState(UpdateState);

    }
	
	// Update is called once per frame
	void Update () {
		// Unity reports the Android back key as Escape, so it behaves like the on-screen back
		// button.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			onBackClick();
		}
	}

	public void SelectScreen(EScreen eScreen, bool isShowAd = false)
	{
		// Hide every screen first so that only the selected one is left active.
		foreach(GameObject go in screens)
		{
			go.SetActive(false);
		}
		Game.instance.ViewContainerScript.SelectView(eScreen);

		screens[(int)eScreen].SetActive(true);
		
		// The planet screen is the root, so it offers the menu; every other screen offers back.
		if (eScreen == EScreen.PLANET) {
			menuButton.SetActive(true);
			backButton.SetActive(false);
		} else {
			menuButton.SetActive(false);
			backButton.SetActive(true);
		}

		switch (eScreen)
		{			
			case EScreen.PLANET:
                UIBottomPanel.ResetButtons();
                
                UIPlanetView.instance.ScrollDown();
      
                // Reloads the saved multiplier, because decreaseMod on the rocket screen lowers it
                // without saving; listeners are told the restored value.
                _mod = PlayerPrefs.GetInt("mod", _mod);
				if (buttonModText != null) {
					buttonModText.text = "x" + _mod;
				}
				if (_onModeChangedDel != null) _onModeChangedDel(_mod);
                break;
			case EScreen.BOOST:
				// Each tutorial dialog is tied to a step number and is followed by SetProgress
				// with that same step.
				if (Tutorial.GetInstance().IsStepRelevant(5)){
					Game.instance.uiController.ShowDialog(Localization.instance.Get("firstTimeScreenBooster"));
					Tutorial.GetInstance().SetProgress(5);
				}
				break;
			case EScreen.UPGRADE:
				if (Tutorial.GetInstance().IsStepRelevant(10)){
					Game.instance.uiController.ShowDialog(Localization.instance.Get("firstTimeScreenUpgrade"));
					Tutorial.GetInstance().SetProgress(10);
				}
				break;
			case EScreen.RESET:
				if (Tutorial.GetInstance().IsStepRelevant(14)){
					Game.instance.uiController.ShowDialog(Localization.instance.Get("firstTimeScreenReset"));
					Tutorial.GetInstance().SetProgress(14);
				}
				break;
			case EScreen.DONATE:
				break;
			case EScreen.ROCKET:
				if (Tutorial.GetInstance().IsStepRelevant(19)){
					Game.instance.uiController.ShowDialog(Localization.instance.Get("firstTimeScreenRocket"));
					Tutorial.GetInstance().SetProgress(19);
				}
				// Steps 100 to 50 to 10 to 1 until the current planet can buy some rocket
				// component at that multiplier. From 100, if only 10 is affordable, the loop stops
				// at 10; at worst it stops at 1.
				while (!Game.instance.GetCurrentPlanet().CanBuySomeRocketComp(mod) && mod != 1)
				{
					decreaseMod();
				}
				UIRocketView.instance.Reset();
				break;
		}

		// An ad needs all three: the caller asked for one, ads are not removed, and the tutorial
		// allows them.
		if (isShowAd && !Game.instance.isAdsRemoved && Tutorial.instance.allowAds) AdsController.instance.ShowAd();

		topPanel.SetActive(true);
	}

	/// <summary>
	/// Maps a screen component type to its EScreen slot and returns that screen's component, or
	/// null for any type not listed.
	/// </summary>
	public T GetScreenScript<T>() where T : MonoBehaviour
	{
		System.Type type = typeof(T);
        object screenNumber = null;

        if (ReferenceEquals(type, typeof(UIPlanetView))) screenNumber = EScreen.PLANET;
        if (ReferenceEquals(type, typeof(UIBoostView))) screenNumber = EScreen.BOOST;
        if (ReferenceEquals(type, typeof(UIUpgradeView))) screenNumber = EScreen.UPGRADE;
        if (ReferenceEquals(type, typeof(UIResetView))) screenNumber = EScreen.RESET;

        if (ReferenceEquals(type, typeof(UIDonateView))) screenNumber = EScreen.DONATE;
        if (ReferenceEquals(type, typeof(UIRocketView))) screenNumber = EScreen.ROCKET;

        // screenNumber stays null, and fails this test, unless one of the type checks above
        // matched.
        if (screenNumber is EScreen)
        {
            return screens[(int) screenNumber].GetComponent<T>();
        }

        return null;
	}

    void UpdateState()
    {
        // Coins are formatted by Data.GetValue, while rubies are shown as the raw number.
        coinsText.text = Scripts.Data.Data.GetValue(Game.instance.coins);
        rubyText.text = Game.instance.ruby + "";
    }    

    /// <summary>
    /// Lowers the multiplier one step, but unlike onModClick it does not write PlayerPrefs, so the
    /// saved value is unchanged.
    /// </summary>
    private void decreaseMod()
	{
		switch(_mod) {
			case 100:
				_mod = 50;
				break;
			case 50:
				_mod = 10;
				break;
			case 10:
				_mod = 1;
				break;
			default:
				break;
		}

		buttonModText.text = "x" + _mod;
		if (_onModeChangedDel != null) _onModeChangedDel(_mod);
	}

	/**
	 * Buttons clicks
	 */

	private void onModClick()
	{		
		// Cycles 1 → 10 → 50 → 100 → 1; any other value is left as it is.
		switch(_mod) {
			case 1:
				_mod = 10;
				break;
			case 10:
				_mod = 50;
				break;
			case 50:
				_mod = 100;
				break;
			case 100:
				_mod = 1;
				break;
			default:
				break;
		}

        // Saved at once so that the choice survives a restart and the PlanetView reload in
        // SelectScreen.
        PlayerPrefs.SetInt("mod", _mod);
		PlayerPrefs.Save();

		buttonModText.text = "x" + _mod;
		if (_onModeChangedDel != null) _onModeChangedDel(_mod);
	}

	private void onMenuClick()
	{
        // The menu is activated before Init, so that Init refreshes its icons on a live object.
        mainMenu.SetActive(true);
        mainMenu.GetComponent<UIMainMenu>().Init();
	}
    

	private void onBackClick()
	{
		SelectScreen (EScreen.PLANET, true);
	}

	public void RegisterOnModChanged (OnModChangedHandler del)
	{    
		// Standard delegate combining: a handler added twice is called twice per change.
		_onModeChangedDel += del;
	}

	public void UnRegisterOnModChanged (OnModChangedHandler del)
	{        
		// Removes one registration of the handler (the last one added); the others stay.
		_onModeChangedDel -= del;
	}

	public static int mod
	{
		get
		{
			return _mod;
		}
	}

    public void TogglePlanetSelectScreen()
    {
        // Show is called only when the panel is opened, not when it is closed.
        if (Game.instance.uiController.selectPlanet.activeSelf)
        {
            Game.instance.uiController.selectPlanet.SetActive(false);
        }
        else
        {
            Game.instance.uiController.selectPlanet.SetActive(true);
            Game.instance.uiController.selectPlanet.GetComponent<UISelectPlanetView>().Show();
        }
    }

	public void ShowDialog(string text)
	{
		if(_dialogGO!=null){
			GameObject dialogInstance = Instantiate(_dialogGO, transform);
			UIDialog script = dialogInstance.GetComponent<UIDialog>();
			// Dialogs opened here are always skippable, so a click closes them.
			script.Init(text, true);
		}
	}

    public void ShowMulIncomeDialog(double profit)
    {
        string dialogName = "MulIncomeDialog";

        // GameObject.Find only sees active objects; any active dialog with this name is destroyed,
        // so only one stays open.
        if (GameObject.Find(dialogName) != null)
        {
            Destroy(GameObject.Find(dialogName));
        }
        GameObject dialogInstance = Instantiate(Resources.Load<GameObject>("UI/Prefabs/MulIncomeDialog"), transform);
        dialogInstance.GetComponent<UIMulIncomeDialog>().Init(profit);
        // The name is set after creation so that the next call can find and replace this instance.
        dialogInstance.name = dialogName;
    }
}
