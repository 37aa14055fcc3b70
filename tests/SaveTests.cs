/*
 * Writes a SaveGame.sav into GameHost's data folder before the game starts and checks how the game
 * loads it. The tests cover a full restore, offline profit with and without a booster, the
 * periodic and on-quit saves, old or unreadable saves and a failed cloud read. PlanetOf and Save
 * build SaveData objects, and StartWith serializes them with JsonUtility into that file. Results
 * are read from the game or from its private offline fields through GameHost.GetField.
 */
using System;
using System.IO;
using System.Linq;
using GooglePlayGames;
using Scripts.Data;
using UnityEngine;
using Xunit;

public class SaveTests
{
    static string SavePath { get { return Path.Combine(GameHost.DataPath, "SaveGame.sav"); } }

    /// <summary>
    /// Biome i gets EBiome value i, so levels are given in enum order. There is one zero rocket
    /// level per ERocketComps value.
    /// </summary>
    static PlanetSave PlanetOf(EPlanet ePlanet, params int[] levels)
    {
        return new PlanetSave
        {
            ePlanet = ePlanet,
            rocketCompsLevels = new int[Enum.GetValues(typeof(ERocketComps)).Length],
            biomeSaves = levels.Select((level, i) => new BiomeSave { eBiome = (EBiome)i, level = level }).ToArray()
        };
    }

    /// <summary>
    /// Builds a version-2 save with no owned upgrades, which the other tests override where needed.
    /// </summary>
    static SaveData Save(int time, BoosterSave booster, params PlanetSave[] planets)
    {
        return new SaveData
        {
            version = 2,
            time = time,
            planetSaves = planets,
            boosterSave = booster,
            upgraderSave = new UpgraderSave { biomeUpgradeIds = new int[0], mutagenUpgradeIds = new int[0] }
        };
    }

    static Game StartWith(string text)
    {
        // The callback receives the data folder and writes the text there before the game reads
        // it.
        return GameHost.Start(data => File.WriteAllText(Path.Combine(data, "SaveGame.sav"), text));
    }

    static Game StartWith(SaveData save)
    {
        return StartWith(JsonUtility.ToJson(save));
    }

    // SaveData.time is a float: only multiples of 128 s survive exactly at today's Unix times.
    static int SecondsAgo(int seconds)
    {
        // Integer division truncates, so the time is rounded down to a multiple of 128. For
        // example, a result of 1000 becomes 896.
        return ((int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() - seconds) / 128 * 128;
    }

    [Fact]
    public void ACloudSaveRestoresTheGame()
    {
        int now = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        SaveData save = Save(now, new BoosterSave { multiplier = 3, intTime = now + 1000 },
            PlanetOf(EPlanet.EARTH, 12, 3), PlanetOf(EPlanet.MOON, 1));
        save.coins = 1234;
        save.ruby = 7;
        save.mutagen = 40;
        save.isAdRemoved = true;
        save.upgraderSave = new UpgraderSave { paringChanceLevel = 1, biomeUpgradeIds = new[] { 0, 2 }, mutagenUpgradeIds = new[] { 1 } };

        Game game = StartWith(save);

        Assert.Equal(new[] { EPlanet.EARTH, EPlanet.MOON }, game.planets.Select(p => p.ePlanet));
        Assert.Equal(new[] { 12, 3 }, game.planets[0].biomes.Select(b => b.level));
        // After loading, the last saved planet, the Moon, is the current one.
        Assert.Equal(EPlanet.MOON, game.GetCurrentPlanet().ePlanet);
        Assert.Equal(1234d, game.coins);
        Assert.Equal(7, game.ruby);
        Assert.Equal(40d, game.mutagen);
        Assert.True(game.isAdsRemoved);
        Assert.Equal(new[] { 0, 2 }, game.upgrader.OwnedUpgrades.Select(u => u.id));
        Assert.Equal(new[] { 1 }, game.upgrader.OwnedMUpgrades.Select(u => u.id));
        Assert.Equal(1, game.upgrader.ParingChanceLevel);
        Assert.Equal(3, game.booster.multiplier);
        Assert.Equal(now + 1000, game.booster.time);
    }

    [Fact]
    public void OfflineProfitPaysEveryOfflineSecondAndDoublesTheBoostedOnes()
    {
        int saved = SecondsAgo(600);
        Game game = StartWith(Save(saved, new BoosterSave(), PlanetOf(EPlanet.EARTH, 1)));
        float offline = (float)GameHost.GetField(game, "_offlineTime");
        // Rounding down adds up to 127 s to the real offline span, so the window allows for it.
        Assert.InRange(offline, 600 - 128, 600 + 256);
        // At level 1 the biome pays 5 coins every 5 s, so offline profit equals the offline
        // seconds.
        Assert.Equal(offline, (double)GameHost.GetField(game, "_offlineProfit"), 3);

        game = StartWith(Save(saved, new BoosterSave { multiplier = 2, intTime = saved + 128 }, PlanetOf(EPlanet.EARTH, 1)));
        offline = (float)GameHost.GetField(game, "_offlineTime");
        // The booster covers the first 128 s with multiplier 2. For 640 offline seconds that is
        // 512 unboosted plus 256 boosted, or 768.
        Assert.Equal(5 * (offline - 128) / 5 + 5 * (128 / 5d) * 2, (double)GameHost.GetField(game, "_offlineProfit"), 3);
    }

    [Fact]
    public void TheGameIsSavedToTheCloudEveryFiveSecondsAndOnQuit()
    {
        Game game = GameHost.Start();
        float started = Time.time;
        Assert.False(File.Exists(SavePath));

        GameHost.RunUntil(() => File.Exists(SavePath));
        // The first periodic save must appear within about five seconds of start.
        Assert.True(Time.time - started <= 5.1f);
        SaveData saved = JsonUtility.FromJson<SaveData>(File.ReadAllText(SavePath));
        Assert.Equal(2, saved.version);
        Assert.Equal(game.coins, saved.coins);
        Assert.Equal(EPlanet.EARTH, Assert.Single(saved.planetSaves).ePlanet);

        File.Delete(SavePath);
        game.AddCoins(100);
        // The file was deleted after the periodic save, so this file comes from Quit and holds the
        // 100 added coins.
        Player.Quit();
        saved = JsonUtility.FromJson<SaveData>(File.ReadAllText(SavePath));
        Assert.Equal(game.coins, saved.coins);
        Assert.True(saved.coins >= 100);
    }

    [Fact]
    public void AnOldOrBrokenSaveStartsANewGame()
    {
        SaveData old = Save(SecondsAgo(0), new BoosterSave(), PlanetOf(EPlanet.EARTH, 5), PlanetOf(EPlanet.MOON, 1));
        // Version 1 counts as old and "not json" as broken. Both must start a new game on a single
        // level-1 Earth with no coins, and report start-new-game.
        old.version = 1;
        old.coins = 500;
        foreach (string text in new[] { JsonUtility.ToJson(old), "not json" })
        {
            Game game = StartWith(text);

            Planet planet = Assert.Single(game.planets);
            Assert.Equal(EPlanet.EARTH, planet.ePlanet);
            Assert.Equal(1, Assert.Single(planet.biomes).level);
            Assert.Equal(0d, game.coins);
            GameHost.RunUntil(() => GameHost.ApiMethods().Contains("start-new-game"));
        }
    }

    [Fact]
    public void AFailedReadStartsNothingAndKeepsTheCloudSave()
    {
        GameHost.Start(data =>
        {
            File.WriteAllText(Path.Combine(data, "SaveGame.sav"), "kept");
            // The cloud read is made to fail, and untilInited is false so that Start does not wait
            // for initialization that will not come.
            PlayGamesPlatform.ReadFails = true;
        }, untilInited: false);
        GameHost.RunUntil(() => Game.instance != null && Game.instance.TimeOnStartGame != 0, 0.0001f);
        GameHost.RunUntil(() => Game.instance.mGPGSController.IsAuthenticated);

        GameHost.Frames(6);

        Assert.False(Game.instance.isInited);
        // The failed read neither inits the game nor overwrites the save file written before
        // start.
        Assert.Equal("kept", File.ReadAllText(SavePath));
    }
}
