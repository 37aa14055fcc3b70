using System;
using System.IO;
using Stubs;
using Xunit;

public class ConnectivityTests
{
    static void Fail(params string[] hosts)
    {
        lock (WebServer.FailingHosts)
        {
            WebServer.FailingHosts.UnionWith(hosts);
        }
    }

    [Fact]
    public void WithGoogleDownTheGameStartsThroughTheSecondHost()
    {
        Game game = GameHost.Start(data => Fail("google.com"));

        Assert.True(game.isInited);
    }

    [Fact]
    public void WithEveryHostDownTheGameNeverStarts()
    {
        TextWriter stderr = Console.Error;
        StringWriter log = new StringWriter();
        Console.SetError(log);
        try
        {
            GameHost.Start(data => Fail("google.com", "app.mi.com"), untilInited: false);
            // After the third failure TestInternet opens a dialog this build has no prefab for.
            GameHost.RunUntil(() => log.ToString().Contains("TestInternet"));
            GameHost.Frames(5);
        }
        finally
        {
            Console.SetError(stderr);
        }

        Assert.False(Game.instance.isInited);
        Assert.Null(Game.instance.booster);
    }

    [Fact]
    public void TheStartTimeIsTheTimeServersUnixTime()
    {
        Game game = GameHost.Start();

        long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        // The start time must fall within the last 5 seconds of the local UTC clock.
        Assert.InRange(game.TimeOnStartGame, now - 5, now);
    }

    [Fact]
    public void WithoutTheServerTimeTheGameDoesNotStart()
    {
        GameHost.Start(data => Fail("www.convert-unix-time.com"), untilInited: false);
        GameHost.RunUntil(() => Game.instance != null && Game.instance.mGPGSController != null && Game.instance.mGPGSController.IsAuthenticated);
        GameHost.Frames(2);

        Assert.False(Game.instance.isInited);
    }
}
