using Scripts.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Booster screen: boosts while the booster is charged, otherwise offers a recharge for rubies or
/// for a rewarded ad.
/// </summary>
public class UIBoostView : MonoBehaviour
{
    public static UIBoostView instance;
    public UIBoosterResultAnimation resultAnimation;
    public Button boostButton;
    public Button rubyButton;
    public Text rubyPriceText;
    public Button adButton;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        boostButton.onClick.AddListener(OnBoostClick);
        rubyButton.onClick.AddListener(OnRubyClick);
        adButton.onClick.AddListener(OnAdClick);
        rubyPriceText.text = Data.RechargeBoosterCost.ToString();

        // Both register calls refresh at once; rubies are watched because the ruby button depends
        // on them.
        Game.instance.booster.RegisterOnBoosterUpdate(Refresh);
        Game.instance.RegisterUpdateState(Refresh);
    }

    void OnDestroy()
    {
        Game.instance.UnRegisterUpdateState(Refresh);
    }

    /// <summary>
    /// Ad readiness changes without any event, so it is checked every frame.
    /// </summary>
    void Update()
    {
        adButton.gameObject.SetActive(!Game.instance.booster.charge && AdsController.instance.IsRewardedReady());
    }

    void Refresh()
    {
        bool charge = Game.instance.booster.charge;
        boostButton.gameObject.SetActive(charge);
        rubyButton.gameObject.SetActive(!charge);
        rubyButton.interactable = Game.instance.ruby >= Data.RechargeBoosterCost;
    }

    /// <summary>
    /// The screens stay locked until the result animation ends and unlocks them.
    /// </summary>
    void OnBoostClick()
    {
        Lockable.Lock();
        Booster booster = Game.instance.booster;
        booster.Boost();
        BoosterViewController.instance.Roll(booster);
    }

    void OnRubyClick()
    {
        Game.instance.booster.RechargeRuby();
    }

    void OnAdClick()
    {
        Game.instance.booster.RechargeAd();
    }
}
