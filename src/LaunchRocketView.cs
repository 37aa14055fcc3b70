/*
 * Heads-up display for the rocket launch mini-game. Each frame while a mini-game exists, it builds
 * a three-line coloured rich-text readout of speed, height and total fuel and fills the active
 * stage's fuel gauge. It hides the gauge once total fuel reaches zero. The tap button forwards
 * presses to the mini-game to detach a stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class LaunchRocketView : MonoBehaviour {
    public Text textStats;
    public GameObject fuelContainer;
    public Text fuelTitle;
    public Image fuelFill;

    public Button tapListener;

    void Awake() {
        fuelContainer.SetActive(true);
    }

    void Start() {
        tapListener.onClick.AddListener(OnDettachStage);
        fuelContainer.SetActive(true);
    }

    // Update is called once per frame
    void Update() {
        if(Game.instance.rocketMiniGame != null) {
            // A negative speed keeps the falling message; speeds from 0 up to just below 5 show as
            // 0, and higher speeds are rounded to one decimal, so 12.34 shows as 12.3.
            string velocity = Localization.instance.Get("youAreFalling").ToUpper();
            if(Game.instance.rocketMiniGame.speed >= 0) {
                if(Game.instance.rocketMiniGame.speed < 5) {
                    velocity = Localization.instance.Get("speedMPS", 0);
                } else {
                    velocity = Localization.instance.Get("speedMPS", (Mathf.Round(Game.instance.rocketMiniGame.speed * 10f) / 10f).ToString());
                }

            }

            string txt = "<color=#7eff00>" + Localization.instance.Get("speed") + "</color>" + "   " + velocity.ToUpper() + "\n";
            // Position is divided by 1000 and rounded to one decimal before the km label, so 12345
            // shows as 12.3.
            txt += "<color=#ff9000>" + Localization.instance.Get("height") + "</color>" + "     " + (Mathf.Round((Game.instance.rocketMiniGame.position / 1000.0f) * 10f) / 10f).ToString() + " " + Localization.instance.Get("km").ToUpper() + "\n";
            txt += "<color=#ff006c>" + Localization.instance.Get("fuel") + "</color>" + "    " + (Mathf.Round((Game.instance.rocketMiniGame.totalFuel) *10f) / 10f).ToString() + " " + Localization.instance.Get("tones").ToUpper() + "\n";
            textStats.text = txt;
            
            fuelTitle.text = Localization.instance.Get("fuelOfStage", Game.instance.rocketMiniGame.currentActiveStageNumber);
            // The fill is the current stage's fuel divided by the stage capacity, the 0 to 1
            // fraction the image expects.
            fuelFill.fillAmount = Game.instance.rocketMiniGame.currentActiveStageFuel / Game.instance.rocketMiniGame.stageFuelCapacity;
            if(Game.instance.rocketMiniGame.totalFuel <= 0) {
                fuelContainer.SetActive(false);
            }
        }

    }

    /// <summary>
    /// Does nothing while no mini-game is running.
    /// </summary>
    void OnDettachStage() {
        if(Game.instance.rocketMiniGame != null){
            Game.instance.rocketMiniGame.DettachStage();
        }
    }
}
