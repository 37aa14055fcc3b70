/*
 * Buys coin and mutagen upgrades on a fresh game. The tests check each upgrade's price, the
 * refusal when short, and the effect on the first biome's profit and profit time.
 */
using Scripts.Data;
using Xunit;

public class UpgradeTests
{
    [Fact]
    public void BuyingACoinUpgradeRaisesTheBiomeProfit()
    {
        Game game = GameHost.Start();
        Biome dna = game.GetCurrentPlanet().biomes[0];

        game.AddCoins(9);
        // Nine coins are one short of the 10-coin price of upgrade 0, so nothing is bought or
        // spent.
        game.upgrader.BuyUpgrade(0);
        Assert.Empty(game.upgrader.OwnedUpgrades);
        Assert.Equal(9d, game.coins);

        game.AddCoins(1);
        game.upgrader.BuyUpgrade(0);
        Assert.Equal(0, Assert.Single(game.upgrader.OwnedUpgrades).id);
        Assert.Equal(0d, game.coins);
        // The upgrade raises the level-1 profit from 5 to 5.5.
        Assert.Equal(5.5, dna.profit, 5);
    }

    [Fact]
    public void BuyAllBuysInPriceOrderWhileCoinsLast()
    {
        Game game = GameHost.Start();

        game.AddCoins(5000);
        game.upgrader.BuyAllUpgrades();

        Assert.Equal(new[] { 0, 1, 2 }, System.Linq.Enumerable.Select(game.upgrader.OwnedUpgrades, u => u.id));
        // Upgrades 0, 1 and 2 cost 10, 200 and 3000, leaving 1790 coins.
        Assert.Equal(5000d - 10 - 200 - 3000, game.coins);
    }

    [Fact]
    public void AProfitMutagenUpgradeRaisesTheMutagenBonus()
    {
        Game game = GameHost.Start();
        Biome dna = game.GetCurrentPlanet().biomes[0];

        game.AddMutagen(19);
        game.upgrader.BuyMUpgrade(0);
        // Nineteen mutagen is one short of the 20-mutagen price, so the balance is kept.
        Assert.Empty(game.upgrader.OwnedMUpgrades);
        Assert.Equal(19d, game.mutagen);

        game.AddMutagen(1);
        game.upgrader.BuyMUpgrade(0);
        Assert.Single(game.upgrader.OwnedMUpgrades);
        Assert.Equal(0d, game.mutagen);
        Assert.Equal(2, game.upgrader.MutagenMult);

        game.AddMutagen(10);
        // With 10 mutagen held after the purchase, the profit rises from 5 to 6.
        Assert.Equal(6, dna.profit, 5);
    }

    [Fact]
    public void ATimeMutagenUpgradeHalvesTheProfitTime()
    {
        Game game = GameHost.Start();
        Biome dna = game.GetCurrentPlanet().biomes[0];

        game.AddMutagen(250);
        // Upgrade 3 costs exactly the 250 mutagen added, leaving nothing.
        game.upgrader.BuyMUpgrade(3);

        Assert.Equal(0d, game.mutagen);
        Assert.Equal(2f, dna.profitTime);
        // Profit doubles only for halvings left over once the time is down to 1 s.
        Assert.Equal(5, dna.profit, 5);
    }
}
