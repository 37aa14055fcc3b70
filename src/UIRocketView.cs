/*
 * Controls the rocket tab: component upgrade rows, launch and stop buttons, and the screens shown
 * on reaching a planet. Init is guarded by _inited so its setup runs once whether called from
 * Awake, Start or elsewhere. Update shows the launch button only when all four rocket components
 * have a level above zero, and the upgrade UI only once the HUMAN biome is open. Reset hides the
 * result screens and picks between the wrong-planet view and the upgrade view; OnLaunch and
 * OnStopLaunch swap the upgrade and launch views while starting or stopping the mini game.
 */
using System.Collections.Generic;
using Scripts.Data;
using UnityEngine;
using UnityEngine.UI;

public class UIRocketView : MonoBehaviour
{
    public static UIRocketView instance;
    public GameObject upgradeRocketView;
    public LaunchRocketView launchRocketView;
    public UIPlanetReached planetReachedView;
    public UIWrongPlanet wrongPlanetView;
    public UIPlanetReached finalPlanetReachedView;

    public GameObject needResearchContainer;

    public Button launchButton;
    
    public Button stopLaunchButton;

    public GameObject humanRequired;

    public GameObject upgradeRocketUI;

    public List<UIRocketUpgradeRow> upgradeRows;
    
    /// <summary>
    /// Keeps listeners from being added twice, since Awake, Start and outside callers may all call
    /// Init.
    /// </summary>
    bool _inited = false;
    void Awake()
    {
        Init();
    }

    void Start()
    {
        Init();
    }

    public void Init()
    {
        if (!_inited)
        {
            instance = this;
            foreach (UIRocketUpgradeRow row in upgradeRows)
            {
                row.Init();
            }
            Reset();
            stopLaunchButton.onClick.AddListener(OnStopLaunch);
            launchButton.onClick.AddListener(OnLaunch);
            UpdateStatus();
            humanRequired.SetActive(true);
            upgradeRocketUI.SetActive(false);
            _inited = true;
        }
    }

    void Update()
    {
        Planet curentPlanet = Game.instance.GetCurrentPlanet();
        // Every one of ENGINE, FUEL, STREAMLINED and WEIGHT must be above level 0; otherwise the
        // research notice replaces the launch button.
        if (curentPlanet != null
            && curentPlanet.GetRocketCompLevel(ERocketComps.ENGINE) > 0
            && curentPlanet.GetRocketCompLevel(ERocketComps.FUEL) > 0
            && curentPlanet.GetRocketCompLevel(ERocketComps.STREAMLINED) > 0
            && curentPlanet.GetRocketCompLevel(ERocketComps.WEIGHT) > 0)
        {
            needResearchContainer.SetActive(false);
            launchButton.gameObject.SetActive(true);
        }
        else
        {
            needResearchContainer.SetActive(true);
            launchButton.gameObject.SetActive(false);
        }

        if (curentPlanet != null && curentPlanet.IsBiomeOpened(EBiome.HUMAN))
        {
            humanRequired.SetActive(false);
            upgradeRocketUI.SetActive(true);
        }
        else
        {
            humanRequired.SetActive(true);
            upgradeRocketUI.SetActive(false);
        }

    }
    public void Reset()
    {
        if (launchRocketView != null)
        {
            launchRocketView.gameObject.SetActive(false);
        }
        if (planetReachedView != null)
        {
            planetReachedView.gameObject.SetActive(false);
        }
        if (finalPlanetReachedView != null)
        {
            finalPlanetReachedView.gameObject.SetActive(false);
        }

        Planet curentPlanet = Game.instance.GetCurrentPlanet();
        Planet lastPlanet = Game.instance.GetLastPlanet();

        // Upgrading and launching are offered only on the last planet; on any other current planet
        // the wrong-planet view shows.
        if (curentPlanet != lastPlanet)
        {
            if (wrongPlanetView != null)
            {
                wrongPlanetView.gameObject.SetActive(true);
            }
            if (upgradeRocketView != null)
            {
                upgradeRocketView.SetActive(false);
            }
        }
        else
        {
            if (wrongPlanetView != null)
            {
                wrongPlanetView.gameObject.SetActive(false);
            }
            if (upgradeRocketView != null)
            {
                upgradeRocketView.SetActive(true);
            }
        }

        launchRocketView.fuelContainer.SetActive(true);
        UpdateStatus();
    }

    public void UpdateStatus()
    {
        foreach (UIRocketUpgradeRow row in upgradeRows)
        {
            row.UpdateStatus();
        }
    }

    public void OnPlanetReached(Planet planet)
    {
        upgradeRocketView.SetActive(false);
        launchRocketView.gameObject.SetActive(false);
        // The final screen needs the SUN with more than five biomes; a SUN with exactly five gets
        // the regular screen.
        if (planet.ePlanet == EPlanet.SUN && planet.biomes.Count > 5)
        {
            finalPlanetReachedView.gameObject.SetActive(true);
            finalPlanetReachedView.Show(planet);
        }
        else
        {
            planetReachedView.gameObject.SetActive(true);
            planetReachedView.Show(planet);
        }

        // Both game panels are hidden while a planet-reached screen is shown.
        Game.instance.uiController.topPanel.SetActive(false);
        Game.instance.uiController.bottomPanel.SetActive(false);
    }

    void OnLaunch()
    {
        Game.instance.StartRocketMiniGame();
        upgradeRocketView.SetActive(false);
        launchRocketView.gameObject.SetActive(true);
        Game.instance.rocketMiniGame.Activate();
        Game.instance.mGPGSController.AddAchievement("YOUR_ACHIEVEMENT_ID");
    }

    void OnStopLaunch()
    {
        // Stopping removes the flying rocket, ends the mini game, restores the upgrade view and
        // rebuilds the rocket display.
        RocketScript.instance.RemoveMe();
        Game.instance.StopRocketMiniGame();
        upgradeRocketView.SetActive(true);
        launchRocketView.gameObject.SetActive(false);
        RocketViewCreator.instance.ReinitView();
    }
}
