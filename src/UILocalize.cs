/*
 * Fills the attached Text with the localized string for KEY, using var1 to var3 as arguments and
 * optionally uppercasing it. It refreshes whenever Localization raises onUpdateLanguage, and
 * unsubscribes on destroy.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILocalize : MonoBehaviour
{
	public string KEY;
	public bool uppercase;

	public string var1;
	public string var2;
	public string var3;

	private Text text;
	// Use this for initialization
	void Start () {
		text = GetComponent<Text>();
		Localization.instance.onUpdateLanguage += onUpdateLanguage;
		// The first fill is skipped when KEY is empty; the subscription above is made either way.
		if (text != null &&	!string.IsNullOrEmpty(KEY))	{
			onUpdateLanguage();			
		}
	}

	public void onUpdateLanguage() {
		if (text != null) {
			string result = Localization.instance.Get(KEY, var1, var2, var3);
			if (uppercase) result = result.ToUpper();
			text.text = result;
		}
		
	}

	void OnDestroy() {
		Localization.instance.onUpdateLanguage -= onUpdateLanguage;
	}
}
