/*
 * Checks the first biome of the first planet as simulated one-second frames pass and as levels are
 * bought. It tracks animal arrivals, coin payouts, new-mutagen growth and the coin cost of a
 * multi-level purchase. Each test starts a fresh game through GameHost.Start.
 */
using Scripts.Data;
using Xunit;

public class IncomeTests
{
    [Fact]
    public void BiomesPayAnimalsArriveAndNewMutagenGrowsEverySecond()
    {
        Game game = GameHost.Start();
        Biome dna = game.planets[0].biomes[0];
        double newMutagen = game.newMutagen;
        Assert.Equal(4, dna.Animals.Count);

        // Frames of one second: one mutagen tick each.
        GameHost.Frames(4, 1f);
        Assert.Equal(5, dna.Animals.Count);
        Assert.Equal(0d, game.coins);
        GameHost.Frames(1, 1f);
        // Coins reach 5 at the fifth second and 10 by the twelfth, after one more payout.
        Assert.Equal(5d, game.coins);
        GameHost.Frames(7, 1f);
        Assert.Equal(6, dna.Animals.Count);
        Assert.Equal(10d, game.coins);
        // Twelve one-second frames have passed in total, and each adds 0.5 new mutagen, so the
        // gain is 6.
        Assert.Equal(newMutagen + 12 * 0.5, game.newMutagen);
    }

    [Fact]
    public void TenLevelsAtOnceCostTheirSumAndNeedTheCoins()
    {
        Game game = GameHost.Start();
        Biome dna = game.planets[0].biomes[0];
        double cost = dna.getSeveralLevelsCost(10);
        // This is the summed price of the ten levels above level 1. The test adds one extra coin
        // so that exactly 1 remains afterwards.
        Assert.Equal(318.75, cost, 2);
        game.AddCoins(cost + 1);

        dna.IncreseLevels(10);
        Assert.Equal(11, dna.level);
        Assert.Equal(1d, game.coins, 6);
        // 5 a level; the star of level 10 halves the profit time.
        Assert.Equal(55d, dna.profit);
        Assert.Equal(2f, dna.profitTime);

        // Only 1 coin is left, so this second purchase is refused: the level stays 11 and the
        // coins stay 1.
        dna.IncreseLevels(10);
        Assert.Equal(11, dna.level);
        Assert.Equal(1d, game.coins, 6);
    }
}
