/*
 * Adds two image layers to a button and runs a looping cycle on one phase counter. The fader's
 * alpha pulses, the blink image sweeps a radial fill in and out, and the button wobbles briefly
 * after being switched on. Awake builds the layers, Update advances the phase and restarts the
 * cycle after 40, and On and Off show or hide both layers.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBottomPanelButton : MonoBehaviour {
    public Sprite sprite1;
    public Sprite sprite2;
    public Color color;
    public float speed = 10;
    private Image _blink;
    private Image _fader;
    /// <summary>
    /// Grows by speed per second, so with speed 10 one 40-unit cycle lasts 4 seconds.
    /// </summary>
    private float _phase;
    private GameObject go1;
    private GameObject go2;

    /// <summary>
    /// Each layer is set to sibling index 0, so go2 ends up below go1 and the fader draws beneath
    /// the blink. Both copy the button's sizeDelta, and raycastTarget is off so they catch no
    /// clicks.
    /// </summary>
    private void Awake() {
        go1 = new GameObject();
        go1.transform.SetParent(transform, false);
        go1.transform.SetSiblingIndex(0);
        go1.SetActive(false);
        _blink = go1.AddComponent<Image>();
        _blink.sprite = sprite1;
        _blink.color = color;
        _blink.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GetComponent<RectTransform>().sizeDelta.x);
        _blink.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GetComponent<RectTransform>().sizeDelta.y);
        _blink.raycastTarget = false;

        go2 = new GameObject();
        go2.transform.SetParent(transform, false);
        go2.transform.SetSiblingIndex(0);
        go2.SetActive(false);
        _fader = go2.AddComponent<Image>();
        _fader.sprite = sprite2;
        _fader.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, GetComponent<RectTransform>().sizeDelta.x);
        _fader.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, GetComponent<RectTransform>().sizeDelta.y);
        _fader.raycastTarget = false;

        ResetAnimation();
    }

    private void Update() {
        // The fader alpha below is sin(phase * π / 5) mapped to 0..1, which gives a period of 10
        // units and four pulses per cycle.
        _phase += Time.deltaTime * speed;

        // Fader animation
        _fader.color = new Color(1, 1, 1, Mathf.Sin(_phase / 20 * Mathf.PI * 4) * 0.5f + 0.5f);

        // Blink animation
        if (_phase >= 20f && _phase <= 21f) {
            // From phase 20 to 21 the radial fill grows clockwise from origin 0 to full.
            _blink.fillAmount = _phase - 20;
        } else
        if (_phase >= 21f && _phase <= 22f) {
            // From 21 to 22 the fill shrinks counterclockwise from origin 3, and ResetAnimation
            // restores origin and direction each cycle.
            _blink.fillAmount = 1 - (_phase - 21);
            _blink.fillOrigin = 3;
            _blink.fillClockwise = false;
        }
        // Outside 20..22 the fill is forced to 0, and at exactly 20 or 22 this overrides the
        // branches above.
        if (_phase <= 20f || _phase >= 22f) {
            _blink.fillAmount = 0;
        }

        // Runs only while the layers are on and phase is below 2 * speed (two seconds). The
        // amplitude (phase / 2 - speed) / speed * 15 degrees goes from -15 at phase 0 to 0, for
        // example -11.25 at phase 5 with speed 10.
        if (go1.activeSelf && _phase < 2 * speed) {
            transform.localEulerAngles = new Vector3(0, 0, Mathf.Sin(_phase * 10 / speed) * (_phase / 2 - speed) / speed * 15);
        } else {
            transform.localEulerAngles = Vector3.zero;
        }

        // Reset
        if (_phase > 2 * 20) ResetAnimation();
    }

    public void ResetAnimation() {
        _phase = 0;
        _blink.type = Image.Type.Filled;
        _blink.fillMethod = Image.FillMethod.Radial360;
        _blink.fillAmount = 0;
        _blink.fillOrigin = 0;
        _blink.fillClockwise = true;
    }

    /// <summary>
    /// Phase restarts only on the off-to-on transition, so repeated On calls don't restart the
    /// wobble.
    /// </summary>
    public void On() {
        if (!go1.activeSelf) {
            go1.SetActive(true);
            go2.SetActive(true);
            _phase = 0;
        }
    }

    public void Off() {
        if (go1.activeSelf) {
            go1.SetActive(false);
            go2.SetActive(false);
        }
    }
}
