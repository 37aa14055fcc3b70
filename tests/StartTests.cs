using System.IO;
using System.Linq;
using Scripts.Data;
using Xunit;

public class StartTests
{
    [Fact]
    public void ANewGameStartsOnEarthWithTheDnaBiome()
    {
        Game game = GameHost.Start();

        Planet planet = Assert.Single(game.planets);
        Assert.Equal(EPlanet.EARTH, planet.ePlanet);
        Biome biome = Assert.Single(planet.biomes);
        Assert.Equal(EBiome.DNA, biome.eBiome);
        Assert.Equal(1, biome.level);
        Assert.Equal(0d, game.coins);
        GameHost.RunUntil(() => GameHost.ApiMethods().Contains("start-new-game"));
    }
}
