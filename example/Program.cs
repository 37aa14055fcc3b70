// The start: does the engine's part (the frame loop, scene 0, quit) and no more, then prints what
// the game holds.
using System;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Scripts.Data;
using UnityEngine;
using UnityEngine.SceneManagement;

static class Program
{
    static void Main(string[] args)
    {
        // Run length in seconds: the first argument ("5" runs five seconds), or else 20; an
        // argument that is not a number throws here.
        float seconds = args.Length > 0 ? float.Parse(args[0]) : 20f;

        // Set before scene 0 loads, so the game's first frame already sees it.
        Environment.SetEnvironmentVariable("HTTP_PROXY", Stubs.WebServer.Start());

        // Scene 0, the loader; the game scene (1) is not part of these sources.
        Player.RegisterScene(0, () => new GameObject("Game").AddComponent<Game>());
        SceneManager.LoadScene(0);

        var clock = Stopwatch.StartNew();
        double last = 0;
        while (clock.Elapsed.TotalSeconds < seconds)
        {
            Thread.Sleep(33);
            // Each step gets the real time since the previous one, not a fixed 33 ms, so a late
            // wake-up is counted: waking at 0.040 s after 0.000 passes 0.04.
            double now = clock.Elapsed.TotalSeconds;
            Player.Step((float)(now - last));
            last = now;
        }
        // Quit comes before the printing below, so what is printed is the state left after
        // quitting.
        Player.Quit();

        Game game = Game.instance;
        foreach (Planet planet in game.planets)
        {
            Console.WriteLine("Planet " + planet.ePlanet + ": " +
                string.Join(", ", planet.biomes.Select(b => b.eBiome + " level " + b.level)));
        }
        Console.WriteLine("Coins: " + game.coins);
        Console.WriteLine("Rubies: " + game.ruby);
        Console.WriteLine("Mutagen: " + game.mutagen);
        Console.WriteLine("New mutagen: " + game.newMutagen);
        // The booster may be missing, and then its line is left out.
        if (game.booster != null)
        {
            Console.WriteLine("Booster: x" + game.booster.multiplier + ", time " + game.booster.time);
        }
        foreach (var request in Stubs.WebServer.ApiRequests)
        {
            Console.WriteLine("Request: " + string.Join("&", request.Select(f => f.Key + "=" + f.Value)));
        }
        Stubs.WebServer.Stop();
    }
}
