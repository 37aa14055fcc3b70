/*
 * Covers spending and earning through the shop. Each ruby upgrade is bought to its last level, and
 * the tests also cover a time rewind, banking new mutagen, the ad reward and the rest time between
 * interstitials. Store purchases take effect only after UnityPurchasing.ApproveNextPurchase.
 */
using System;
using System.Linq;
using Scripts.Data;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    [Fact]
    public void EachRubyUpgradePaysItsPriceUpToTheLastLevel()
    {
        Game game = GameHost.Start();
        Upgrader upgrader = game.upgrader;

        BuyToTheEnd(game, Data.UpgradePairingChancePriceArray, upgrader.BuyUpgradePairingChance, () => upgrader.ParingChanceLevel);
        BuyToTheEnd(game, Data.UpgradeMultiplyCoinsPriceArray, upgrader.BuyUpgradeMultiplierCoins, () => upgrader.MultiplierCoinsLevel);
        BuyToTheEnd(game, Data.UpgradeBoosterPriceArray, upgrader.BuyUpgradeBooster, () => upgrader.BoosterLevel);
    }

    /// <summary>
    /// Grants the full price list plus 1000 rubies and calls buy once more than there are prices.
    /// That extra call must be refused, so exactly 1000 remain. They are then withdrawn so the next
    /// upgrade starts from 0.
    /// </summary>
    static void BuyToTheEnd(Game game, int[] prices, Action buy, Func<int> level)
    {
        game.AddRuby(prices.Sum() + 1000);
        for (int i = 0; i <= prices.Length; i++)
        {
            buy();
        }
        Assert.Equal(prices.Length, level());
        Assert.Equal(1000, game.ruby);
        game.WithdrawRuby(1000);
    }

    [Fact]
    public void RewindingAWeekPaysAWeekOfProfit()
    {
        Game game = GameHost.Start();
        double coins = game.coins;

        game.RewindTime(604800f);

        // 604800 s is one week. At 5 coins every 5 s the level-1 biome earns 604800 coins.
        Assert.Equal(coins + 5d * 604800 / 5, game.coins);
    }

    [Fact]
    public void ConvertingNewMutagenBanksItRoundedUp()
    {
        Game game = GameHost.Start();
        GameHost.RunUntil(() => game.newMutagen == 1.5);

        game.ConvertNewmutagen();

        // 1.5 new mutagen is banked as 2.
        Assert.Equal(2d, game.mutagen);
        Assert.Equal(0d, game.newMutagen);
        GameHost.RunUntil(() => GameHost.ApiMethods().Contains("convert-mutagen"));
    }

    [Fact]
    public void WatchingAnAdGivesFiveRubies()
    {
        Game game = GameHost.Start();

        GameScene.Make<UIDonateView>().OnWatchAd();

        Assert.Equal(5, game.ruby);
        GameHost.RunUntil(() => GameHost.ApiMethods().Contains("ad-for-ruby"));
    }

    [Fact]
    public void InterstitialsWaitTheRestTime()
    {
        GameHost.Start();
        int shown = Advertisement.Shown.Count(p => p == "video");

        AdsController.instance.ShowAd();
        AdsController.instance.ShowAd();
        // The second immediate call falls inside the rest time, so only one video is shown.
        Assert.Equal(shown + 1, Advertisement.Shown.Count(p => p == "video"));

        // After AdRestTime one-second frames have passed, the next call shows another video.
        GameHost.Frames(Data.AdRestTime, 1f);
        AdsController.instance.ShowAd();
        Assert.Equal(shown + 2, Advertisement.Shown.Count(p => p == "video"));
    }

    [Fact]
    public void StorePurchasesGoThroughOnlyWhenPaid()
    {
        Game game = GameHost.Start();
        GameScene.Build();

        game.iapController.BuyRuby(0);
        game.iapController.BuyRemoveAds();
        Assert.Equal(0, game.ruby);
        // Without approval, neither purchase changes rubies or the ad flag.
        Assert.False(game.isAdsRemoved);

        UnityPurchasing.ApproveNextPurchase();
        game.iapController.BuyRuby(0);
        Assert.Equal(300, game.ruby);

        UnityPurchasing.ApproveNextPurchase();
        game.iapController.BuyRemoveAds();
        Assert.True(game.isAdsRemoved);
        // Once ads are removed, the donate screen hides its remove-ads button.
        Assert.False(game.uiController.GetScreenScript<UIDonateView>().RemoveAdsGO.activeSelf);
    }
}
