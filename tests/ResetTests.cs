/*
 * Buys a coin upgrade, a mutagen upgrade and a pairing-chance level, lets new mutagen accumulate,
 * then resets the game. It checks that the world returns to a single level-1 Earth biome, that
 * only the mutagen and ruby upgrades survive, and that pending new mutagen is banked.
 */
using Scripts.Data;
using Xunit;

public class ResetTests
{
    [Fact]
    public void ResettingTheWorldKeepsOnlyMutagenAndRubyUpgrades()
    {
        Game game = GameHost.Start();
        GameScene.Build();
        game.AddCoins(30);
        game.GetCurrentPlanet().biomes[0].IncreseLevels(1);
        game.upgrader.BuyUpgrade(0);
        game.AddMutagen(20);
        game.upgrader.BuyMUpgrade(0);
        game.AddRuby(200);
        game.upgrader.BuyUpgradePairingChance();
        // Waiting for a .5 fraction makes the rounding visible. The 20-mutagen upgrade has emptied
        // the balance, so, for example, 3.5 new mutagen must bank as exactly 4.
        GameHost.RunUntil(() => game.newMutagen % 1 == 0.5);
        double newMutagen = game.newMutagen;

        game.ResetGame();

        Assert.Equal(System.Math.Ceiling(newMutagen), game.mutagen);
        Assert.Equal(0d, game.newMutagen);
        Planet planet = Assert.Single(game.planets);
        Assert.Equal(EPlanet.EARTH, planet.ePlanet);
        Assert.Same(planet, game.GetCurrentPlanet());
        Assert.Equal(1, Assert.Single(planet.biomes).level);
        Assert.Empty(game.upgrader.OwnedUpgrades);
        Assert.Single(game.upgrader.OwnedMUpgrades);
        Assert.Equal(1, game.upgrader.ParingChanceLevel);
        Assert.Equal(20d, game.coins);
        Assert.True(UIResetView.instance.locker.activeSelf);
    }
}
