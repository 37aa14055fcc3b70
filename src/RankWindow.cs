/*
 * Shows a rating prompt built from a resource prefab and placed under the UI controller. Each
 * frame it pulses three circle images and wobbles one button. It records the player's choice in
 * PlayerPrefs under "rateGame" and then destroys itself. Two buttons store 1 and close. The third
 * stores 2 and calls Game.instance.RankApp before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankWindow : MonoBehaviour {

	public Button button1;
	public Button button2;
	public Button button3;

	public Image circle1;
	public Image circle2;
	public Image circle3;

	float _phase;

	// Use this for initialization
	void Start () {
		button1.onClick.AddListener (OnClose);
		button2.onClick.AddListener (OnClose);
		button3.onClick.AddListener (OnOk);
	}
	
	// Update is called once per frame
	void Update () {
		_phase += Time.deltaTime;

		// Alpha swings between 0.10 and 0.40 (0.25 ± 0.15). Circles 2 and 3 lag by 0.75 and 1.5
		// radians, so the pulse travels across them.
		circle1.color = new Color(circle1.color.r, circle1.color.g, circle1.color.b, 0.25f + Mathf.Sin(_phase*5)*0.15f);
		circle2.color = new Color(circle2.color.r, circle2.color.g, circle2.color.b, 0.25f + Mathf.Sin(_phase*5 - 0.75f)*0.15f);
		circle3.color = new Color(circle3.color.r, circle3.color.g, circle3.color.b, 0.25f + Mathf.Sin(_phase*5 - 1.5f)*0.15f);

		// Scale runs from 1.00 to 1.10 and shrinks as alpha rises: when the sine is 1, scale is
		// 1.00 and alpha is 0.40.
		var s1 = 1.05f - Mathf.Sin(_phase*5) * 0.05f;
		circle1.transform.localScale = new Vector3(s1, s1, 1f);

		var s2 = 1.05f - Mathf.Sin(_phase*5 - 0.75f) * 0.05f;
		circle2.transform.localScale = new Vector3(s2, s2, 1f);

		var s3 = 1.05f - Mathf.Sin(_phase*5 - 1.5f) * 0.05f;
		circle3.transform.localScale = new Vector3(s3, s3, 1f);

		// Tilts ±10 degrees, at a faster rate than the circle pulse.
		button3.transform.localEulerAngles = new Vector3(0, 0, Mathf.Sin(_phase*8)*10f);
	}

	void OnClose(){
		PlayerPrefs.SetInt ("rateGame", 1);
		// Writes the choice to disk at once, before the window is destroyed.
		PlayerPrefs.Save ();
		Destroy (gameObject);
	}

	void OnOk(){
		PlayerPrefs.SetInt ("rateGame", 2);
		PlayerPrefs.Save ();
		Game.instance.RankApp ();
		Destroy (gameObject);
	}

	public static void Show(){
		GameObject g = GameObject.Instantiate (Resources.Load<GameObject> ("UI/Prefabs/Rank Window"));
		// Passing false keeps the prefab's local layout instead of its world position.
		g.transform.SetParent (Game.instance.uiController.transform, false);
	}
}
