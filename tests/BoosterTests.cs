/*
 * Exercises the booster through a freshly started game: recharging with rubies or a rewarded ad,
 * boosting biome profit, and the boost screen's buttons. Each test begins with GameHost.Start,
 * which gives a new data folder and the game's statics as they were when the scripts loaded, so
 * rubies and charge carry nothing over between tests. The tests that boost first build the game
 * scene's objects with GameScene.Build. The screen test then steps 0.1 s of frames before it
 * checks the buttons.
 */
using System.Collections.Generic;
using System.Linq;
using Scripts.Data;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

public class BoosterTests
{
    [Fact]
    public void RechargingTakesTenRubiesOrAnAd()
    {
        Game game = GameHost.Start();
        game.AddRuby(9);
        // Nine rubies are below the ten a recharge costs, so nothing changes: there is no charge
        // and all 9 rubies are kept.
        game.booster.RechargeRuby();
        Assert.False(game.booster.charge);
        Assert.Equal(9, game.ruby);

        game.AddRuby(3);
        // 9 + 3 = 12 rubies; the recharge takes 10, leaving 2 and a charge.
        game.booster.RechargeRuby();
        Assert.True(game.booster.charge);
        Assert.Equal(2, game.ruby);

        // A fresh start, so the ad path is not helped by the charge just bought.
        game = GameHost.Start();
        Assert.False(game.booster.charge);
        game.booster.RechargeAd();
        Assert.True(game.booster.charge);
        Assert.Equal("rewardedVideo", Advertisement.Shown.Last());
    }

    [Fact]
    public void ABoostMultipliesProfitForTwoHours()
    {
        Game game = GameHost.Start();
        GameScene.Build();
        Booster booster = game.booster;
        Biome dna = game.planets[0].biomes[0];

        // Without a charge, Boost changes nothing: the multiplier and end time stay 0 and the
        // first biome earns its base 5.
        booster.Boost();
        Assert.Equal(0, booster.multiplier);
        Assert.Equal(0, booster.time);
        Assert.Equal(5d, dna.profit);

        // The tutorial's first boost is always x4.
        game.AddRuby(10);
        booster.RechargeRuby();
        booster.Boost();
        Assert.False(booster.charge);
        Assert.Equal(4, booster.multiplier);
        // time holds the moment the boost ends, game time plus 7200 s (two hours); profit is the
        // base 5 times 4.
        Assert.Equal(game.GlobalTime + 7200, booster.time);
        Assert.Equal(20d, dna.profit);
        Assert.Equal(Tutorial.Step.MULTIPLIER, Tutorial.GetInstance().step);

        game.AddRuby(10);
        booster.RechargeRuby();
        booster.Boost();
        // Past the tutorial the multiplier is not fixed, so only its 2 to 4 range and the matching
        // profit are checked.
        Assert.InRange(booster.multiplier, 2, 4);
        Assert.Equal(5d * booster.multiplier, dna.profit);
    }

    [Fact]
    public void TheBoostScreenRechargesThenBoostsWithTheScreensLocked()
    {
        Game game = GameHost.Start();
        GameScene.Build();
        BoosterViewController.instance = GameScene.Make<BoosterViewController>();
        BoosterViewController.instance.cells = new List<BoosterCellController>();
        UIBoostView view = new GameObject("Boost Screen").AddComponent<UIBoostView>();
        view.boostButton = NewButton();
        view.rubyButton = NewButton();
        view.adButton = NewButton();
        view.rubyPriceText = new GameObject("Price").AddComponent<Text>();
        Button resetButton = NewButton();
        // A Lockable button stands for a control on another screen; after the boost it must no
        // longer be interactable.
        resetButton.gameObject.AddComponent<Lockable>();
        // Steps 0.1 s of frames so the view has run before its buttons are checked.
        GameHost.Frames(0.1f);

        Assert.False(view.boostButton.gameObject.activeSelf);
        Assert.True(view.adButton.gameObject.activeSelf);
        Assert.False(view.rubyButton.interactable);

        game.AddRuby(Data.RechargeBoosterCost);
        Assert.True(view.rubyButton.interactable);
        view.rubyButton.onClick.Invoke();
        Assert.True(view.boostButton.gameObject.activeSelf);
        Assert.False(view.rubyButton.gameObject.activeSelf);

        view.boostButton.onClick.Invoke();
        Assert.Equal(4, game.booster.multiplier);
        Assert.False(resetButton.interactable);
    }

    static Button NewButton()
    {
        return new GameObject("Button").AddComponent<Button>();
    }
}
