/*
 * Tracks one tutorial step that only moves forward, is saved in PlayerPrefs and controls which
 * panel buttons are shown. On scene load the saved step is restored, raised to 20 off Earth or
 * once the last open biome is HUMAN, and raised to at least 1. Each advance saves, runs any
 * step-specific setup and then refreshes the buttons.
 */
using UnityEngine;
using Scripts.Data;

public class Tutorial {
  public static class Step {
    // The first boost after step 5, which opens the booster screen and grants a free charge.
    public const int MULTIPLIER = 6;
  }

  public static Tutorial instance;
  private int _step;
  private GameObject techGO;

  public Tutorial() {
  }

  public static Tutorial GetInstance() {
    if (instance == null) {
      instance = new Tutorial();
    }
    return instance;
  }

  public void OnSceneLoaded() {
    SetProgress(LoadProgress());
    if (Game.instance.GetCurrentPlanet().ePlanet != EPlanet.EARTH
      || Game.instance.GetCurrentPlanet().GetLastOpenBiome().eBiome == EBiome.HUMAN) {
      GetInstance().SetProgress(20);
    }
    if (GetInstance().IsStepRelevant(1)) {
      GetInstance().SetProgress(1);
    }
  }

  public bool IsStepRelevant(int step) {
    if (_step < step) {
      return true;
    }
    return false;
  }

  public int step {
    get {
      return _step;
    }
  }

  public void SetProgress(int step) {
    // A step equal to or below the current one is ignored, with no save and no UI refresh.
    if (_step >= step) return;

    _step = step;
    SaveProgress(_step);

    switch (_step) {
      case 1:
        // The checks create the helper object and its component only if they are absent.
        if (techGO == null) {
          techGO = new GameObject();
          techGO.name = "Tutorial Tech GO";
        }
        if (techGO.GetComponent<TutorialPairingScript>() == null) {
          techGO.AddComponent<TutorialPairingScript>();
        }
      break;
      case 5:
        Game.instance.booster.OnRecharge();
      break;
    }

    SetupCurrentStateUI();
  }

  public void SetupCurrentStateUI() {
    // For example, step 16 shows the donate and mod buttons and enables allowAds, but the rocket
    // button needs 17.
    UIBottomPanel.instance.boosterButton.gameObject.SetActive(step >= 3);
    UIBottomPanel.instance.upgradeButton.gameObject.SetActive(step >= 8);
    UIBottomPanel.instance.resetButton.gameObject.SetActive(step >= 12);
    UIBottomPanel.instance.donateButton.gameObject.SetActive(step >= 16);
    UIBottomPanel.instance.rocketButton.gameObject.SetActive(step >= 17);
    UITopPanel.instance.modButton.gameObject.SetActive(step >= 16);
  }

  public bool GetFlag(string name) {
    // A key that was never set reads as 0, so an unset flag is false.
    return PlayerPrefs.GetInt(name) == 0 ? false : true;
  }
  public void SetFlag(string name, bool value) {
    PlayerPrefs.SetInt(name, value ? 1 : 0);
  }

  private int LoadProgress() {
    // With nothing saved this returns 0, below every step that is set.
    return PlayerPrefs.GetInt("tutorial-progress");
  }

  private void SaveProgress(int value) {
    PlayerPrefs.SetInt("tutorial-progress", value);
  }

  public bool allowAds {
    get {
      return step >= 16;
    }
  }
}
