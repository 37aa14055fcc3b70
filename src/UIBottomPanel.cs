/*
 * Runs the bottom toolbar. Each toggle button opens its matching screen and switches the others
 * off. The highlights on the upgrade, reset, rocket and booster buttons show whether something can
 * be bought or used. Start wires the click handlers and then subscribes to upgrader and game-state
 * events, but it returns before subscribing if the upgrader is null. The static instance lets
 * ResetButtons clear every toggle from other code.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIBottomPanel : MonoBehaviour {

	public static UIBottomPanel instance;
	public List<UIToggleButton> buttons;
	public UIController uiController;

	public Image boosterButton;
	public Image upgradeButton;
	public Image resetButton;
	public Image donateButton;
	public Image rocketButton;
	
	void Awake()
	{
		instance = this;
	}

	void Start () 
	{
		instance = this;
		for (int i = 0; i < buttons.Count; ++i) {
			// Each closure needs its own copy of the index. Capturing i directly would share one
			// variable, and every handler would see buttons.Count.
			int temp = i;
			buttons [i].gameObject.GetComponent<Button>().onClick.AddListener(delegate {
				OnButtonClick (temp);
			});
		}

		if (Game.instance.upgrader == null) 
		{
			Debug.LogWarning("UIBottomPanel: upgrader is null");
			return;
		}
		Game.instance.upgrader.RegisterOnUpdateUpgradeHandler(delegate {
			if (Game.instance.upgrader.CanBuySomeUpgrade(Game.instance.coins))
				upgradeButton.GetComponent<UIBottomPanelButton>().On();
			else upgradeButton.GetComponent<UIBottomPanelButton>().Off();
		});

		Game.instance.upgrader.RegisterOnUpdateMUpgradeHandler(delegate {
			if (Game.instance.upgrader.CanBuySomeMUpgrade(Game.instance.mutagen))
				resetButton.GetComponent<UIBottomPanelButton>().On();
			else resetButton.GetComponent<UIBottomPanelButton>().Off();
		});

		Game.instance.RegisterUpdateState(delegate {
			if (Game.instance.upgrader.CanBuySomeUpgrade(Game.instance.coins))
				upgradeButton.GetComponent<UIBottomPanelButton>().On();
			else upgradeButton.GetComponent<UIBottomPanelButton>().Off();

			if (Game.instance.upgrader.CanBuySomeMUpgrade(Game.instance.mutagen))
				resetButton.GetComponent<UIBottomPanelButton>().On();
			else resetButton.GetComponent<UIBottomPanelButton>().Off();

			// The rocket button lights only when a rocket component is affordable and the current
			// planet is also the last planet.
			if (Game.instance.GetCurrentPlanet().CanBuySomeRocketComp(1)
			&& Game.instance.GetLastPlanet() == Game.instance.GetCurrentPlanet()
			)
			rocketButton.GetComponent<UIBottomPanelButton>().On();
			else rocketButton.GetComponent<UIBottomPanelButton>().Off();

		});


	}


	void Update () {
		// The booster button is dimmed while booster.time is still ahead of GlobalTime, and lit
		// otherwise or when there is no booster.
		if (Game.instance.booster != null && Game.instance.booster.time > Game.instance.GlobalTime) {
			boosterButton.GetComponent<UIBottomPanelButton> ().Off ();
		} else {
			boosterButton.GetComponent<UIBottomPanelButton> ().On ();
		}
	}


	public void OnButtonClick(int index) {

		 
		 
		for (int i = 0; i < buttons.Count; ++i) {
			if (i == index) {
				// change button value
				bool state = !buttons [index].State;
				buttons [index].setState (state);
				// The screen value is the button index plus one, or 0 when toggled off. Toggling
				// button 2 on selects EScreen 3, and toggling it off selects 0.
				uiController.SelectScreen ((EScreen)(state ? index + 1 : 0), true);
			} else {
				buttons [i].setState (false);
			}
		}
	}

	public static void ResetButtons() {
 

		if (instance != null) {
			foreach (var button in instance.buttons) {
				button.setState(false);
			}
		}

	}


}
