/*
 * Loops a tutorial swipe hint on a UI pointer image. A single phase timer, advanced in Update,
 * picks one of three stages: the pointer drops and fades in, then slides right with the marker and
 * particles shown, then lifts and fades out. Start saves the marker colour and the particle
 * emission rate, then mutes emission so the slide stage can restore it.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialSwipeAnimation : MonoBehaviour {
	public Image touchPointer;
	public Image touchPointerMarker;
	public ParticleSystem particles;

	Color _markerColor;
	/// <summary>
	/// Starting at -3 stretches the first drop stage to five seconds, with x negative until the
	/// phase reaches zero.
	/// </summary>
	float _phase = -3f;
	float _emitionVal;

	// Use this for initialization
	void Start () {
		_markerColor = touchPointerMarker.color;
		_emitionVal = particles.emissionRate;
		particles.emissionRate = 0;
	}

	// Update is called once per frame
	void Update () {
		_phase += Time.deltaTime;
		// Stage windows are 0–2 drop, 2–4 slide and 4–5 lift, with a pause after 5; a phase of
		// exactly 2 or 4 matches no branch for that frame.
		if (_phase < 2) {
			float x = _phase / 2;
			// At phase 1, x is 0.5 and y is -485 + 0.25 * 200 = -435, easing down onto -485.
			Vector2 pointPos = new Vector2 (-300, -485 + Mathf.Pow (1 - x, 2) * 200);
			touchPointer.GetComponent<RectTransform> ().anchoredPosition = pointPos;
			touchPointer.color = new Color (1f, 1f, 1f, x);
			touchPointerMarker.color = new Color (0f, 0f, 0f, 0f);
		} else if (_phase > 2 && _phase < 4) {
			particles.emissionRate = _emitionVal;
			float y = (_phase - 2) / 2f;
			// y runs from 0 to 1, so the pointer moves from x = -300 to 300.
			Vector2 pointPos = new Vector2 (-300 + (y) * 600, -485);
			touchPointer.GetComponent<RectTransform> ().anchoredPosition = pointPos;
			touchPointerMarker.color = new Color (_markerColor.r, _markerColor.g, _markerColor.b, 1f);
		} else if (_phase > 4 && _phase < 5) {
			particles.emissionRate = 0;
			float x = (_phase - 4);
			Vector2 pointPos = new Vector2 (300, -485 + Mathf.Pow (x, 2) * 200);
			touchPointer.GetComponent<RectTransform> ().anchoredPosition = pointPos;
			touchPointer.color = new Color (1f, 1f, 1f, 1f - x);
			touchPointerMarker.color = new Color (0f, 0f, 0f, 0f);
		} else if (_phase > 7) {
			// The phase resets to 0 and not -3, so later loops skip the long opening delay.
			_phase = 0;
		}
	}
}
