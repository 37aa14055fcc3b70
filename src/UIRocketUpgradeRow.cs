/*
 * One row of the rocket upgrade screen, bound to one rocket component. Init subscribes to
 * current-planet updates and keeps the latest planet, which Update and the price refresh
 * dereference, so a planet must have arrived before they run. Each frame, the buy button is
 * enabled only when the price fits the coins, and the value text is shown once the component has a
 * level. UpdateStatus writes the level, the formatted stat and the price. The price is also
 * rewritten whenever the UI mode changes.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

using Scripts.Data;

public class UIRocketUpgradeRow : MonoBehaviour {
    // =========================================================================
    // PUBLIC FIELDS
    // =========================================================================

    public ERocketComps eRocketComps;
    
    public Text levelText = null;
    public Text valueText = null;

    public Button button = null;
    public Text priceText = null;

    // =========================================================================
    // GAMECYCLE METHODS
    // =========================================================================
    private void Start() {
        button.onClick.AddListener(OnUpgrade);
        // This registration is undone in OnDestroy.
        Game.instance.uiController.RegisterOnModChanged(OnModeChanged);
    }

    // =========================================================================
    // PUBLIC METHODS
    // =========================================================================

    private Planet currentPlanet;
    public void Init(){ //Резоверит что планета приходит вовремя
        Game.instance.RegisterCurentPlanetUpdate(delegate( Planet planet ){
            currentPlanet = planet;
        });
    }
    // =========================================================================
    // PRIVATE METHODS
    // =========================================================================
    private void OnModeChanged(int mod) {
        // The mode number is received but not used; the price comes from the stored planet.
        priceText.text = Data.GetValue(currentPlanet.GetRocketPrice(eRocketComps));
    }

    private void Update() {
        // Returns early while no Game exists yet.
        if(Game.instance == null){
            return;
        }
        if(currentPlanet.GetRocketPrice(eRocketComps) <= Game.instance.coins) {
            button.interactable = true;
        } else {
            button.interactable = false;
        }

        if(currentLevel > 0) {
            valueText.gameObject.SetActive(true);
        } else {
            valueText.gameObject.SetActive(false);
        }
    }

    private void OnUpgrade() {
        // The effect spawns only when the upgrade reports success, and it keeps its local layout
        // under the button.
        if(Game.instance.GetCurrentPlanet().UpgradeRocketComp(eRocketComps)) {
            GameObject fx = Instantiate(Resources.Load<GameObject>("UI/Prefabs/UpgradeFX"));
            fx.GetComponent<RectTransform>().SetParent(button.transform, false);
        }
    }

    /// <summary>
    /// Reads the level through Game's current planet rather than the subscribed currentPlanet, and
    /// returns 0 when no planet is selected.
    /// </summary>
    public int currentLevel {
        get {
            Planet pl = Game.instance.GetCurrentPlanet();
            if(pl == null) {
                return 0;
            }
            return pl.GetRocketCompLevel(eRocketComps);
        }
    }

    public void UpdateStatus() {
        // Level 0 means the component has not been researched.
        if(currentLevel == 0) {
            levelText.text = Localization.instance.Get("notResearched").ToUpper();
        } else {
            levelText.text = Localization.instance.Get("level", currentLevel).ToUpper();
        }

        Planet pl = Game.instance.GetCurrentPlanet();
        float val = 0;
        if(pl != null) {
            val = pl.CalcRocketStat(eRocketComps);
            // The streamlining stat is scaled by 100 to show as a percentage, so 0.234 becomes
            // 23.4 %.
            if(eRocketComps == ERocketComps.STREAMLINED) {
                val *= 100;
            }
        }
        // Rounded to one decimal, so 12.36 shows as 12.4; with no planet, it shows 0.
        float v = Mathf.Round(val * 10f) / 10f;

        // Any other component kind leaves the value text unchanged.
        switch(eRocketComps) {
            case ERocketComps.STREAMLINED:
                valueText.text = v + " %";
                break;
            case ERocketComps.WEIGHT:
                valueText.text = v + " T";
                break;
            case ERocketComps.FUEL:
                valueText.text = v + " T";
                break;
            case ERocketComps.ENGINE:
                valueText.text = v + " DV";
                break;
        }

        OnModeChanged(UIController.mod);
    }

    private void OnDestroy() {
        Game.instance.uiController.UnRegisterOnModChanged(OnModeChanged);
    }
}
