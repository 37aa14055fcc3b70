/*
 * Checks a start with no save, which begins on Earth with a single level-1 DNA biome and reports
 * start-new-game. It also checks that a failed sign-in is retried until it succeeds and the game
 * inits.
 */
using System.IO;
using GooglePlayGames;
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

    [Fact]
    public void AFailedSignInIsAskedAgainASecondLater()
    {
        // Every sign-in fails while the flag is set. Waiting without untilInited lets the test
        // watch the retries.
        GameHost.Start(data => PlayGamesPlatform.SignInFails = true, untilInited: false);
        GameHost.RunUntil(() => Game.instance != null && Game.instance.mGPGSController != null, 0.0001f);

        GameHost.Frames(3);
        // Over three frames two to four attempts are counted, and the game stays uninitialized.
        Assert.InRange(PlayGamesPlatform.Instance.SignInAttempts, 2, 4);
        Assert.False(Game.instance.isInited);

        PlayGamesPlatform.SignInFails = false;
        // Clearing the flag lets a later retry succeed and finish initialization.
        GameHost.RunUntil(() => Game.instance.isInited);
    }
}
