/*
 * Plays a roughly four-second popup that shows "x" plus a multiplier with two counter-rotating ray
 * images. The static Show reaches the instance held by UIBoostView.instance, and _Show resets
 * scale, ray alpha and the timer and then activates the object. Update then drives rotation, scale
 * and fade from elapsed time until it calls Lockable.Unlock and deactivates itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBoosterResultAnimation : MonoBehaviour {
    public RectTransform rays1;
    public RectTransform rays2;
    public Text mulText;
    public ParticleSystem particles;
    private Color _raysColor1;
    private Color _raysColor2;
    private float _progress;

    /// <summary>
    /// Caches the rays' original tints so later frames can rewrite only alpha and keep the RGB.
    /// </summary>
    private void Awake() {
        _raysColor1 = rays1.GetComponent<Image>().color;
        _raysColor2 = rays2.GetComponent<Image>().color;
    }

    private void Start() {
        gameObject.SetActive(false);
    }

    private void Update() {
        // Effect

        rays1.Rotate(new Vector3(0, 0, 100) * Time.deltaTime);
        rays2.Rotate(new Vector3(0, 0, -100) * Time.deltaTime);

        // _progress counts seconds since _Show set it to 0, and every phase below is keyed off it.
        _progress += Time.deltaTime;

        var s = 2f;

        // In the first second the scale grows quadratically from 0 toward 2 and the rays fade in
        // linearly; at 0.5 s the scale is 2 * 0.25 = 0.5 before the wobble.
        if (_progress < 1)
        {
            s *= Mathf.Pow(_progress, 2);
            rays1.GetComponent<Image>().color = new Color(_raysColor1.r, _raysColor1.g, _raysColor1.b, _progress);
            rays2.GetComponent<Image>().color = new Color(_raysColor2.r, _raysColor2.g, _raysColor2.b, _progress);
        }

        // The pulse has amplitude 0.1 in every phase and is 0 at progress 0, so the text still
        // starts at zero scale.
        s += Mathf.Sin(_progress*15) * 0.1f;

        // Between 3 and 4 s alpha falls from 1 to 0 and scale is multiplied by its square; at 3.5
        // s that factor is 0.25.
        if (_progress > 3)
        {
            var alpha = 4f - _progress;
            s *= Mathf.Pow(alpha, 2);
            rays1.GetComponent<Image>().color = new Color(_raysColor1.r, _raysColor1.g, _raysColor1.b, alpha);
            rays2.GetComponent<Image>().color = new Color(_raysColor2.r, _raysColor2.g, _raysColor2.b, alpha);
        }

        // Past 4 s the popup unlocks and hides, which stops further Update calls until the next
        // show.
        if (_progress > 4)
        {
            Lockable.Unlock();
            gameObject.SetActive(false);
        }

        mulText.GetComponent<RectTransform>().localScale = new Vector3(s, s, 1);
    }

    private void _Show(int mul) {
        AudioController.PlaySound("sfx_win_booster", 1f);
        AudioController.MuffleMusic(0, 2, 5);
        gameObject.SetActive(true);
        mulText.text = "x" + mul;
        mulText.GetComponent<RectTransform>().localScale = new Vector3(0, 0, 1);
        rays1.GetComponent<Image>().color = new Color(_raysColor1.r, _raysColor1.g, _raysColor1.b, 0);
        rays2.GetComponent<Image>().color = new Color(_raysColor2.r, _raysColor2.g, _raysColor2.b, 0);
        _progress = 0;
    }

    public static void Show(int mul) {
        UIBoostView.instance.resultAnimation._Show(mul);
    }
}
