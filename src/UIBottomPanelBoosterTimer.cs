/*
 * Each frame, while a booster with multiplier above 1 has time left, it shows the remaining time
 * and dims the icon; otherwise it hides the text and shows the icon fully.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBottomPanelBoosterTimer : MonoBehaviour {
    public Image icon;
    private Text text;

    private void Start() {
        text = GetComponent<Text>();
    }

    private void Update() {
        // booster.time acts as an end time, and its difference from GlobalTime is the remaining
        // time passed to the formatter.
        if (Game.instance.booster != null && Game.instance.booster.multiplier > 1 && Game.instance.booster.time > Game.instance.GlobalTime) {
            text.color = new Color(1, 1, 1, 1);
            icon.color = new Color(1, 1, 1, 0.33f);
            text.text = Scripts.Data.Data.GetTimeHM(Game.instance.booster.time - Game.instance.GlobalTime, false, false);
        } else {
            text.color = new Color(1, 1, 1, 0);
            icon.color = new Color(1, 1, 1, 1f);
        }
    }
}
