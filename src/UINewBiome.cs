/*
 * Animates a banner announcing a newly reached biome. Update runs a state machine on _animation:
 * "show" fades in and slides in, "delay" holds, "hide" fades out, and an empty state stops the
 * animation. Show lasts about 1 second, the hold 2 seconds and the hide 0.5 seconds. The static
 * Show and Hide methods reach this component through UIPlanetView.instance.newBiome.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Scripts.Data;

public class UINewBiome : MonoBehaviour {

	public Image mainContainer;
	public Image image;
	public Image line;
	public Text row1;
	public Text row2;
	/// <summary>
	/// Holds "show", "delay", "hide" or empty; any other value makes Update do nothing.
	/// </summary>
	private string _animation = string.Empty;
	/// <summary>
	/// Runs from 0 to 1 within each phase, is clamped at 1, and is reset to 0 at every phase
	/// change.
	/// </summary>
	private float _animationProgress = 0;

	// Use this for initialization
	void Start () {
		mainContainer.gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		if (_animation == "show")
		{
			_animationProgress += Time.deltaTime * 1;
			if (_animationProgress >= 1) {
				_animationProgress = 1;
			}

			image.color = new Color(image.color.r, image.color.g, image.color.b, _animationProgress);
			mainContainer.color = new Color(mainContainer.color.r, mainContainer.color.g, mainContainer.color.b, _animationProgress);
			// This is p² plus a wobble of 0.3 × sin(20p²) that fades out as 1−p²; it starts at 0
			// and ends at 1. scaleY uses cos instead, so it starts at 0.3.
			float scaleX = Mathf.Pow (_animationProgress, 2) + Mathf.Sin(_animationProgress * 20 * _animationProgress) * 0.3f * (1 - Mathf.Pow (_animationProgress, 2));
			float scaleY = Mathf.Pow (_animationProgress, 2) + Mathf.Cos(_animationProgress * 20 * _animationProgress) * 0.3f * (1 - Mathf.Pow (_animationProgress, 2));
			image.transform.localScale = new Vector3(scaleX * 0.5f, scaleY * 0.5f, 1);

			// Each frame, row1 moves 1/8 of the way toward x = 250; the first frame from -750
			// gives (-5250+250)/8 = -625. This depends on the frame rate, not on progress.
			row1.GetComponent<RectTransform>().anchoredPosition = new Vector2((row1.GetComponent<RectTransform>().anchoredPosition.x * 7 + 250) / 8, row1.GetComponent<RectTransform>().anchoredPosition.y);
			// Row2 eases more slowly, 1/10 of the way per frame, from -1000 toward 250.
			row2.GetComponent<RectTransform>().anchoredPosition = new Vector2((row2.GetComponent<RectTransform>().anchoredPosition.x * 9 + 250) / 10, row2.GetComponent<RectTransform>().anchoredPosition.y);

			// Ease-out growth 1−(1−p)²: at p = 0.5 the line is already at 0.75 height.
			line.transform.localScale = new Vector3(1, 1 -Mathf.Pow(1 - _animationProgress, 2), 1);

			if (_animationProgress >= 1) {
				_animation = "delay";
				_animationProgress = 0;
			}
		} 
		else if (_animation == "delay")
		{
			_animationProgress += Time.deltaTime / 2;
			if (_animationProgress >= 1) {
				_animationProgress = 1;
			}
			// The hold ends by calling _Hide, which resets progress for the hide phase.
			if (_animationProgress >= 1) {
				_Hide ();	
			}
		}
		else if (_animation == "hide") 
		{
			_animationProgress += Time.deltaTime * 2f;
			if (_animationProgress >= 1) {
				_animationProgress = 1;
			}

			image.color = new Color(image.color.r, image.color.g, image.color.b, 1 - _animationProgress);
			mainContainer.color = new Color(mainContainer.color.r, mainContainer.color.g, mainContainer.color.b, 1 - _animationProgress);
			
			// Rows ease off to the right, toward 1500 and 1250, at 1/10 and 1/15 of the distance
			// per frame.
			row1.GetComponent<RectTransform>().anchoredPosition = new Vector2((row1.GetComponent<RectTransform>().anchoredPosition.x * 9 + 1500) / 10, row1.GetComponent<RectTransform>().anchoredPosition.y);
			row2.GetComponent<RectTransform>().anchoredPosition = new Vector2((row2.GetComponent<RectTransform>().anchoredPosition.x * 14 + 1250) / (14 + 1), row2.GetComponent<RectTransform>().anchoredPosition.y);

			// The line shrinks as 1−p², so it collapses slowly at first and fast at the end.
			line.transform.localScale = new Vector3(1, 1 - Mathf.Pow(_animationProgress, 2), 1);

			float scale = Mathf.Pow(1 - _animationProgress, 2);
			image.transform.localScale = new Vector3(scale * 0.5f, scale * 0.5f, 1);

			if (_animationProgress >= 1) {
				_animation = string.Empty;
				_animationProgress = 0;
				// Clearing the state makes Update idle until the next _Show.
				mainContainer.gameObject.SetActive(false);
			}
		}
	}

	private void _Show (Biome biome)
    {
		
        // The enum index plus 1 gives a one-based number: biome index 0 with Variation v loads
        // "Sprites/Animals Border/1.v".
        image.sprite = Resources.Load<Sprite>("Sprites/Animals Border/" + ((int)biome.eBiome + 1) + "." + biome.Variation);
        row2.text = Localization.instance.Get("biomeName" + ((int)biome.eBiome + 1)).ToUpper();
        mainContainer.gameObject.SetActive(true);

        // Both rows start off-screen to the left, so the easing in "show" slides them in.
        row1.GetComponent<RectTransform>().anchoredPosition = new Vector2(-750, row1.GetComponent<RectTransform>().anchoredPosition.y);
        row2.GetComponent<RectTransform>().anchoredPosition = new Vector2(-1000, row2.GetComponent<RectTransform>().anchoredPosition.y);

        // Alpha starts at 0, because the show phase fades in from this value.
        image.color = new Color(image.color.r, image.color.g, image.color.b, 0);
        mainContainer.color = new Color(mainContainer.color.r, mainContainer.color.g, mainContainer.color.b, 0);
        _animation = "show";
        _animationProgress = 0;
		AudioController.PlaySound("magic-3", 0.5f);
	}

	private void _Hide()
	{
		_animation = "hide";
		_animationProgress = 0;
	}

	public static void Show (Biome biome)
	{
		// Needs UIPlanetView.instance and its newBiome reference to be set.
		UIPlanetView.instance.newBiome._Show(biome);
	}

	public static void Hide ()
	{
		UIPlanetView.instance.newBiome._Hide();
	}
}
