/*
 * Shows a message that closes on any click on it when skippable; otherwise the click quits the
 * application.
 */
using Scripts.Data;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


public class UIDialog : MonoBehaviour, IPointerClickHandler {

	public Text text;
	public GameObject SkipGO;

	private bool _isSkip;
	// Use this for initialization
	void Start () {		
	}
	
	// Update is called once per frame
	void Update () {
	}


	public void Init(string text, bool isSkip = true)
	{
		_isSkip = isSkip;
		this.text.text = text;
		// The skip hint is shown only for skippable dialogs.
		SkipGO.SetActive(isSkip);
	}

	public void OnPointerClick (PointerEventData eventData)
	{
		if(_isSkip)
		{
			Destroy(gameObject);
		}
		else
		{
			Application.Quit();
		}
	}


}
