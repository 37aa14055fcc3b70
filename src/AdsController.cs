using UnityEngine;
using UnityEngine.Advertisements;
using Scripts.Data;

/// <summary>
/// Shows Unity Ads: an interstitial now and then, and rewarded ads that call back on a full view.
/// </summary>
public class AdsController
{
    private const string gameId = "GAME_ID_PLACEHOLDER";
    private const string interstitialPlacementId = "video";
    private const string rewardedPlacementId = "rewardedVideo";

    private static AdsController _instance;

    // The first interstitial may show at once; later ones wait Data.AdRestTime seconds.
    private float _lastAdTime = -Data.AdRestTime;

    public delegate void OnRewardHandler();

    public static void Init()
    {
        if (_instance == null)
        {
            _instance = new AdsController();
            Advertisement.Initialize(gameId);
        }
    }

    public void ShowAd()
    {
        if (Time.time - _lastAdTime >= Data.AdRestTime && Advertisement.IsReady(interstitialPlacementId))
        {
            _lastAdTime = Time.time;
            Advertisement.Show(interstitialPlacementId, new ShowOptions());
        }
    }

    public bool IsRewardedReady()
    {
        return Advertisement.IsReady(rewardedPlacementId);
    }

    /// <summary>
    /// Only a finished ad rewards; a skipped or failed one grants nothing.
    /// </summary>
    public void ShowRewardedAd(OnRewardHandler handler)
    {
        ShowOptions options = new ShowOptions();
        options.resultCallback = delegate (ShowResult result)
        {
            if (result == ShowResult.Finished)
            {
                handler();
                Game.instance.AdReward();
            }
        };
        Advertisement.Show(rewardedPlacementId, options);
    }

    public static AdsController instance { get { return _instance; } }
}
