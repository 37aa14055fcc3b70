/*
 * Checks that adding a planet makes the Moon current, and that SelectPlanet switches back to the
 * very same Earth instance.
 */
using Scripts.Data;
using Xunit;

public class PlanetTests
{
    [Fact]
    public void SelectingAnotherPlanetMakesItCurrent()
    {
        Game game = GameHost.Start();
        GameScene.Build();
        Planet earth = game.GetCurrentPlanet();
        game.addNewPlanet();
        Assert.Equal(EPlanet.MOON, game.GetCurrentPlanet().ePlanet);

        game.SelectPlanet(earth);

        Assert.Same(earth, game.GetCurrentPlanet());
    }
}
