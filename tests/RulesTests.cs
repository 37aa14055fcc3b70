/*
 * Checks that each currency refuses a withdrawal larger than the balance and leaves the balance
 * unchanged. It also checks the bounds of the Balance formulas.
 */
using Scripts.Data;
using Xunit;

public class RulesTests
{
    [Fact]
    public void WithdrawalsRefuseMoreThanHeld()
    {
        Game game = GameHost.Start();
        game.AddCoins(10);
        game.AddRuby(5);
        game.AddMutagen(10);

        Assert.False(game.WithdrawCoins(10.5));
        Assert.Equal(10d, game.coins);
        Assert.True(game.WithdrawCoins(10));
        Assert.Equal(0d, game.coins);

        Assert.False(game.WithdrawRuby(6));
        Assert.Equal(5, game.ruby);
        Assert.True(game.WithdrawRuby(5));
        Assert.Equal(0, game.ruby);

        Assert.True(game.WithdrawMutagen(9.2));
        // Withdrawing 9.2 from 10 leaves 1 rather than 0.8, and the following 1.1 is refused.
        Assert.Equal(1d, game.mutagen);
        Assert.False(game.WithdrawMutagen(1.1));
        Assert.Equal(1d, game.mutagen);
    }

    [Fact]
    public void BalanceStaysWithinItsLimits()
    {
        Game game = GameHost.Start();
        Planet earth = game.GetCurrentPlanet();
        // A level-100 VIRUS biome is built from a save. A HUMAN biome sits on a new SUN planet.
        Biome virus = new Biome(new BiomeSave { eBiome = EBiome.VIRUS, level = 100 }, earth);
        Biome human = new Biome(EBiome.HUMAN, new Planet(EPlanet.SUN));

        Assert.Equal(100f, Balance.GetMutChance(earth.biomes[0]));
        // Both the starting DNA biome and the level-100 VIRUS biome are capped at 100.
        Assert.Equal(100f, Balance.GetMutChance(virus));
        // The lowest chance the formula gives: 1 + 3 / 15, above the floor of 1.
        Assert.Equal(1.2f, Balance.GetMutChance(human), 4);
        // 0.5 per second matches the new-mutagen growth per frame seen in the income test.
        Assert.Equal(0.5, Balance.GetNewMetagenSecProfit());
    }
}
