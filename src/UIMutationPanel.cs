using UnityEngine;
using UnityEngine.UI;
using System;

public class UIMutationPanel : MonoBehaviour {

	public Text text;
	// Use this for initialization
	void Start () {		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetValue(float value)
	{
		// Example: a value of 12.345 is shown as 12.3.
		text.text = Localization.instance.Get("successfullPairingChance", Math.Round(value, 1), null, null);
	}
}
