/*
 * Tests buying rocket components and the launch mini-game. Launch raises every component of the
 * last planet to a given level and attaches a new RocketMiniGame. It then steps the player in 0.1
 * s frames, detaching a stage whenever the active one runs dry. The loop stops when the rocket
 * finishes, when it rests at position 0 on its third stage, or after a frame cap.
 */
using System;
using GooglePlayGames;
using Scripts.Data;
using UnityEngine;
using Xunit;

public class RocketTests
{
    [Fact]
    public void UpgradingARocketPartPaysItsPrice()
    {
        Game game = GameHost.Start();
        GameScene.Build();
        Planet planet = game.GetCurrentPlanet();
        double price = planet.GetRocketPrice(ERocketComps.ENGINE);

        game.AddCoins(price - 1);
        // One coin short of the price, the upgrade is refused and the level stays 0.
        Assert.False(planet.UpgradeRocketComp(ERocketComps.ENGINE));
        Assert.Equal(0, planet.GetRocketCompLevel(ERocketComps.ENGINE));

        game.AddCoins(1);
        Assert.True(planet.UpgradeRocketComp(ERocketComps.ENGINE));
        Assert.Equal(1, planet.GetRocketCompLevel(ERocketComps.ENGINE));
        Assert.Equal(0d, game.coins);
    }

    [Fact]
    public void AFullyUpgradedRocketReachesTheMoon()
    {
        Game game = GameHost.Start();
        GameScene.Build();
        RocketMiniGame rocket = Launch(game, 20);

        Assert.True(rocket.finished);
        // A finished flight ends at or beyond position 100000, and the Moon is added and made
        // current.
        Assert.True(rocket.position >= 100000);
        Assert.Equal(2, game.planets.Count);
        Assert.Equal(EPlanet.MOON, game.GetCurrentPlanet().ePlanet);
        Assert.True(PlayGamesPlatform.Instance.Achievements["ACHIEVEMENT_MOON_ID"].IsUnlocked);
    }

    [Fact]
    public void ABasicRocketFallsBack()
    {
        Game game = GameHost.Start();
        GameScene.Build();
        RocketMiniGame rocket = Launch(game, 1);

        Assert.False(rocket.finished);
        Assert.Equal(0f, rocket.position);
        Assert.Single(game.planets);
    }

    static RocketMiniGame Launch(Game game, int level)
    {
        Planet planet = game.GetLastPlanet();
        foreach (ERocketComps comp in Enum.GetValues(typeof(ERocketComps)))
        {
            for (int i = 0; i < level; i++)
            {
                planet.IncreaseRocketCompLevel(comp);
            }
        }
        RocketMiniGame rocket = game.rocketMiniGame = new RocketMiniGame(planet);
        GameHost.Frames(1);
        Assert.Equal(0f, rocket.position);
        // Before launch the rocket holds three stages' worth of fuel.
        Assert.Equal(rocket.stageFuelCapacity * 3, rocket.totalFuel);

        rocket.Activate();
        // The 10000-frame cap, at 0.1 s each, bounds a run to 1000 s of game time if neither
        // ending occurs.
        for (int frame = 0; frame < 10000 && !rocket.finished; frame++)
        {
            if (rocket.currentActiveStageFuel <= 0)
            {
                // With the third stage empty and the rocket back at position 0, there is no stage
                // left to detach, so the loop stops.
                if (rocket.currentActiveStageNumber == 3 && rocket.position == 0)
                {
                    break;
                }
                rocket.DettachStage();
            }
            Player.Step(0.1f);
        }
        return rocket;
    }
}
