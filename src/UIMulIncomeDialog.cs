/*
 * Offers a collected profit amount. A click on the dialog grants the base amount and closes it.
 * When a rewarded ad is ready at Init, the button plays it and grants twice the amount on reward,
 * so 500 becomes 1000.
 */
using Scripts.Data;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UIMulIncomeDialog : MonoBehaviour, IPointerClickHandler {

	public Button mulProfitButton;
	public Text profitText;
	public Image spinner;

	private double _profit;
	// Use this for initialization
	public void Init (double profit) {
		_profit = profit;

		profitText.text = Scripts.Data.Data.GetValue(profit);
		if (AdsController.instance.IsRewardedReady()) {
			mulProfitButton.interactable = true;
			// Readiness is checked only once, in Init; the button stays disabled if an ad becomes
			// ready later.
			mulProfitButton.onClick.AddListener(onWathAd);
		} else {
			mulProfitButton.interactable = false;
		}
	}

	public void OnPointerClick (PointerEventData eventData)
	{
        Game.instance.AddCoins(_profit);
		Destroy(gameObject);
	}

	private void onWathAd()
	{
		AdsController.instance.ShowRewardedAd(onRewardedAd);
	}

	private void onRewardedAd()
	{
		Game.instance.AddCoins(_profit * 2);
		Destroy(gameObject);
	}

	// Update is called once per frame
	void Update () {
		// Turns the spinner 2 degrees per frame, so its speed depends on the frame rate.
		spinner.GetComponent<RectTransform>().Rotate(new Vector3(0,0,2));
	}
}
