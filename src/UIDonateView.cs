/*
 * Runs the shop panel where rubies buy upgrades, a week rewind and a mutagen conversion, and where
 * real-money purchases and rewarded ads are started. Start caches the upgrader, wires a click
 * listener to each offer's "Ruby Button" child, and registers Init with the upgrader before
 * calling it once. Init writes prices and descriptions and hides each upgrade whose level has run
 * past its price array. Update re-checks every frame which buy buttons the ruby balance can afford
 * and whether the ad offer is shown. Purchase clicks call the IAP controller and report to the
 * server through Game.instance.APIRequest.
 */
using Scripts.Data;
using UnityEngine;
using UnityEngine.UI;

public class UIDonateView : MonoBehaviour
{
    public GameObject ConvertMutagenGO;
    public GameObject UpgradePairingGO;
    public GameObject UpgradeMultiplierCoinsGO;
    public GameObject RewindWeekGO;
    public GameObject UpgradeBoosterGO;
    public GameObject RemoveAdsGO;

    public Text price1Text;
    public Text price2Text;
    public Text price3Text;
    public Text priceRemoveAdText;
    public GameObject AdRubyGO;
    public Text AdRubyText;

    /// <summary>
    /// Set in Start; Init reads it, so Init can only run once Start has assigned it.
    /// </summary>
    Upgrader _upgrader;
    Button UpgradePairingButton;
    Button UpgradeMultiplierCoinsButton;
    Button RewindWeekButton;
    Button UpgradeBoosterButton;
    Button ConvertMutagenButton;

    public void Init()
    {
        setRemoveAdsActive(!Game.instance.isAdsRemoved);

        RewindWeekGO.transform.Find("Ruby Button").Find("Text").GetComponent<Text>().text = Data.RewindWeekPrice.ToString();
        ConvertMutagenGO.transform.Find("Ruby Button").Find("Text").GetComponent<Text>().text = Data.ConvertMutagenPrice.ToString();

        // The null check on slot 1 gates all four price labels; if it has no price, every label
        // keeps its previous text.
        if (Game.instance.iapController.GetPrice(1) != null)
        {
            price1Text.text = Game.instance.iapController.GetPrice(1);
            price2Text.text = Game.instance.iapController.GetPrice(2);
            price3Text.text = Game.instance.iapController.GetPrice(3);
            priceRemoveAdText.text = Game.instance.iapController.GetPrice(4);
        }

        //UpgradePairing
        if (_upgrader.ParingChanceLevel <= Data.UpgradePairingChancePriceArray.Length - 1)
        {
            // The condition means a price exists at index level; once the level reaches the array
            // length the offer is hidden as fully bought.
            UpgradePairingGO.SetActive(true);
            UpgradePairingGO.transform.Find("Ruby Button").Find("Text").GetComponent<Text>().text = Data.UpgradePairingChancePriceArray[_upgrader.ParingChanceLevel].ToString();
            // The description shows level + 2, so level 0 reads "2" and level 3 reads "5".
            UpgradePairingGO.transform.Find("Value").GetComponent<Text>().text = Localization.instance.Get("donatePairingDesc").Replace("%1", (_upgrader.ParingChanceLevel + 2).ToString());
        }
        else
        {
            UpgradePairingGO.SetActive(false);
        }

        //UpgradeMultiplierCoins
        if (_upgrader.MultiplierCoinsLevel <= Data.UpgradeMultiplyCoinsPriceArray.Length - 1)
        {
            UpgradeMultiplierCoinsGO.SetActive(true);
            UpgradeMultiplierCoinsGO.transform.Find("Ruby Button").Find("Text").GetComponent<Text>().text = Data.UpgradeMultiplyCoinsPriceArray[_upgrader.MultiplierCoinsLevel].ToString();
            // The multiplier label is (level + 1) * 2: level 0 shows "x2" and level 2 shows "x6".
            UpgradeMultiplierCoinsGO.transform.Find("ImageText").GetComponent<Text>().text = "x" + (_upgrader.MultiplierCoinsLevel + 1) * 2;
            UpgradeMultiplierCoinsGO.transform.Find("Value").GetComponent<Text>().text = Localization.instance.Get("donateMultDesc").Replace("%1", ((_upgrader.MultiplierCoinsLevel + 1) * 2).ToString());
        }
        else
        {
            UpgradeMultiplierCoinsGO.SetActive(false);
        }

        //UpgradeBooster
        if (_upgrader.BoosterLevel <= Data.UpgradeBoosterPriceArray.Length - 1)
        {
            UpgradeBoosterGO.SetActive(true);
            UpgradeBoosterGO.transform.Find("Ruby Button").Find("Text").GetComponent<Text>().text = Data.UpgradeBoosterPriceArray[_upgrader.BoosterLevel].ToString();
            // The booster label is level + 1, so level 0 shows "+1".
            UpgradeBoosterGO.transform.Find("ImageText").GetComponent<Text>().text = "+" + (_upgrader.BoosterLevel + 1);
            UpgradeBoosterGO.transform.Find("Value").GetComponent<Text>().text = Localization.instance.Get("donateBoosterDesc").Replace("%1", (_upgrader.BoosterLevel + 1).ToString());
        }
        else
        {
            UpgradeBoosterGO.SetActive(false);
        }
    }

    public void setRemoveAdsActive(bool flag)
    {
        RemoveAdsGO.SetActive(flag);
    }

    void Start()
    {
        _upgrader = Game.instance.upgrader;
        // With Init registered here, labels and visibility are rebuilt whenever the upgrader
        // raises its donate-upgrade event, such as after a level is bought.
        _upgrader.RegisterOnUpdateDonateUpgradeHandler(Init);

        AdRubyText.text = Data.RubyRewardForAd.ToString();

        UpgradePairingButton = UpgradePairingGO.transform.Find("Ruby Button").GetComponent<Button>();
        UpgradePairingButton.onClick.AddListener(OnUpgradePairingClick);
        UpgradeMultiplierCoinsButton = UpgradeMultiplierCoinsGO.transform.Find("Ruby Button").GetComponent<Button>();
        UpgradeMultiplierCoinsButton.onClick.AddListener(OnUpgradeMultiplyCoinsClick);
        RewindWeekButton = RewindWeekGO.transform.Find("Ruby Button").GetComponent<Button>();
        RewindWeekButton.onClick.AddListener(OnRewindWeekClick);
        ConvertMutagenButton = ConvertMutagenGO.transform.Find("Ruby Button").GetComponent<Button>();
        // The conversion runs only when WithdrawRuby returns true; otherwise no rubies change
        // hands and nothing else happens.
        ConvertMutagenButton.onClick.AddListener(delegate
        {
            if (Game.instance.WithdrawRuby(Data.ConvertMutagenPrice))
            {
                Game.instance.ConvertNewmutagen();
            }
        });
        UpgradeBoosterButton = UpgradeBoosterGO.transform.Find("Ruby Button").GetComponent<Button>();
        UpgradeBoosterButton.onClick.AddListener(OnUpgradeBoosterClick);

        // Runs last, after _upgrader and all button references are set.
        Init();
    }

    void Update()
    {
        // The level bound is checked again so the array index stays in range after the last level,
        // when Init has hidden the offer.
        if (UpgradePairingGO.activeInHierarchy && _upgrader.ParingChanceLevel < Data.UpgradePairingChancePriceArray.Length)
        {
            UpgradePairingButton.interactable = Game.instance.ruby >= Data.UpgradePairingChancePriceArray[_upgrader.ParingChanceLevel];
        }

        if (UpgradeMultiplierCoinsGO.activeInHierarchy && _upgrader.MultiplierCoinsLevel < Data.UpgradeMultiplyCoinsPriceArray.Length)
        {
            UpgradeMultiplierCoinsButton.interactable = Game.instance.ruby >= Data.UpgradeMultiplyCoinsPriceArray[_upgrader.MultiplierCoinsLevel];
        }

        // Rewind and conversion have fixed prices, so their buttons are refreshed unconditionally.
        RewindWeekButton.interactable = Game.instance.ruby >= Data.RewindWeekPrice;
        ConvertMutagenButton.interactable = Game.instance.ruby >= Data.ConvertMutagenPrice;

        if (UpgradeBoosterGO.activeInHierarchy && _upgrader.BoosterLevel < Data.UpgradeBoosterPriceArray.Length)
        {
            UpgradeBoosterButton.interactable = Game.instance.ruby >= Data.UpgradeBoosterPriceArray[_upgrader.BoosterLevel];
        }

        // The ad offer is only visible while a rewarded ad is ready.
        AdRubyGO.SetActive(AdsController.instance.IsRewardedReady());
    }

    /// <summary>
    /// The index is both passed to BuyRuby and reported as the "index" field of the "purchase"
    /// request, which is sent right after BuyRuby returns, without reading any result.
    /// </summary>
    public void OnBuyRubyClick(int index)
    {
        Game.instance.iapController.BuyRuby(index);
        WWWForm form = new WWWForm();
        form.AddField("index", index);
        Game.instance.APIRequest("purchase", form);
    }

    public void OnBuyRemoveAds()
    {
        Game.instance.iapController.BuyRemoveAds();
        WWWForm form = new WWWForm();
        // Reuses the "purchase" endpoint, with "removeAds" in place of a numeric index.
        form.AddField("index", "removeAds");
        Game.instance.APIRequest("purchase", form);
    }

    /// <summary>
    /// No ruby check happens here; the button is only interactable when Update found the balance
    /// enough for the current level.
    /// </summary>
    void OnUpgradePairingClick()
    {
        _upgrader.BuyUpgradePairingChance();
    }

    void OnUpgradeMultiplyCoinsClick()
    {
        _upgrader.BuyUpgradeMultiplierCoins();
    }

    void OnUpgradeBoosterClick()
    {
        _upgrader.BuyUpgradeBooster();
    }

    void OnRewindWeekClick()
    {
        // Rubies are withdrawn first; the server call and the jump of Data.WeekTime happen only if
        // the withdrawal succeeded.
        if (Game.instance.WithdrawRuby(Data.RewindWeekPrice))
        {
            Game.instance.APIRequest("rewind-week", null);
            Game.instance.RewindTime(Data.WeekTime);
        }
    }
    public void OnWatchAd()
    {
        AdsController.instance.ShowRewardedAd(AdWatched);
        // The API request is sent as soon as the ad is requested. The rubies are added only in
        // the AdWatched callback.
        Game.instance.APIRequest("ad-for-ruby", null);
    }

    /// <summary>
    /// Passed as the ShowRewardedAd callback, so the reward is added only when that callback fires.
    /// </summary>
    void AdWatched()
    {
        Game.instance.AddRuby(Data.RubyRewardForAd);
    }

}
