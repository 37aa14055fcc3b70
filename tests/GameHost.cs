using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using GooglePlayGames;
using Stubs;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the start does: the stand-in web servers behind HTTP_PROXY, scene 0 holding
/// the Game component, frames until the game is inited. Each start gets a new data folder and the
/// game's statics back as they were when the scripts loaded.
/// </summary>
static class GameHost
{
    const BindingFlags Statics = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    static readonly List<(FieldInfo field, object value)> initialStatics = typeof(Game).Assembly.GetTypes()
        .Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(Statics))
        .Where(f => !f.IsLiteral && !f.IsInitOnly)
        .Select(f => (f, f.GetValue(null))).ToList();

    static GameHost()
    {
        Environment.SetEnvironmentVariable("HTTP_PROXY", WebServer.Start());
    }

    public static string DataPath { get { return Application.persistentDataPath; } }

    /// <summary>
    /// prepare runs on the new data folder before the game starts, e.g. to place a cloud save.
    /// </summary>
    public static Game Start(Action<string> prepare = null, bool untilInited = true)
    {
        Player.Reset();
        foreach (var (field, value) in initialStatics)
        {
            field.SetValue(null, value);
        }
        WebServer.ApiRequests.Clear();
        WebServer.FailingHosts.Clear();
        PlayGamesPlatform.SignInFails = PlayGamesPlatform.ReadFails = false;

        string data = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(data);
        Environment.SetEnvironmentVariable("UNITY_DATA_PATH", data);
        prepare?.Invoke(data);

        Player.RegisterScene(0, () => new GameObject("Game").AddComponent<Game>());
        SceneManager.LoadScene(0);
        if (untilInited)
        {
            // As on a device, the time server answers before sign-in (1 s of game time): tiny
            // frames until it has.
            RunUntil(() => Game.instance != null && Game.instance.TimeOnStartGame != 0, 0.0001f);
            RunUntil(() => Game.instance.isInited);
        }
        return Game.instance;
    }

    /// <summary>
    /// Frames until the condition holds; web requests answer in real time meanwhile.
    /// </summary>
    public static void RunUntil(Func<bool> condition, float delta = 0.05f)
    {
        Stopwatch clock = Stopwatch.StartNew();
        while (!condition())
        {
            Assert.True(clock.Elapsed.TotalSeconds < 20, "timed out");
            Player.Step(delta);
            Thread.Sleep(1);
        }
    }

    public static void Frames(float seconds, float delta = 0.1f)
    {
        int count = (int)Math.Round(seconds / delta);
        for (int i = 0; i < count; i++)
        {
            Player.Step(delta);
        }
    }

    public static List<string> ApiMethods()
    {
        return WebServer.ApiRequests.Select(r => r["method"]).ToList();
    }

    public static object GetField(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
    }
}

/// <summary>
/// The objects of the game scene (build index 1, not part of these sources) that the jobs reach,
/// each with just the fields those paths read. They are built inactive, so their own Awake, Start
/// and Update never run; the statics are set as their Awake or Start would set them.
/// </summary>
static class GameScene
{
    public static T Make<T>(string name = null) where T : Component
    {
        GameObject go = new GameObject(name ?? typeof(T).Name);
        go.SetActive(false);
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }

    public static void Build()
    {
        UIBottomPanel bottomPanel = Make<UIBottomPanel>();
        bottomPanel.buttons = new List<UIToggleButton>();
        bottomPanel.boosterButton = Make<Image>();
        bottomPanel.upgradeButton = Make<Image>();
        bottomPanel.resetButton = Make<Image>();
        bottomPanel.donateButton = Make<Image>();
        bottomPanel.rocketButton = Make<Image>();
        UIBottomPanel.instance = bottomPanel;

        UITopPanel topPanel = Make<UITopPanel>();
        topPanel.modButton = new GameObject("Button Mod");
        UITopPanel.instance = topPanel;

        UIController uiController = Make<UIController>("Canvas");
        uiController.topPanel = topPanel.gameObject;
        uiController.bottomPanel = bottomPanel.gameObject;
        uiController.screens = new List<GameObject>();
        foreach (EScreen screen in Enum.GetValues(typeof(EScreen)))
        {
            uiController.screens.Add(new GameObject(screen.ToString()));
        }
        UIDonateView donateView = uiController.screens[(int)EScreen.DONATE].AddComponent<UIDonateView>();
        donateView.RemoveAdsGO = new GameObject("Remove Ads");
        typeof(Game).GetField("_UIController", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Game.instance, uiController);

        UINewBiome newBiome = Make<UINewBiome>();
        newBiome.mainContainer = Make<Image>();
        newBiome.image = Make<Image>();
        newBiome.row1 = Make<Text>();
        newBiome.row2 = Make<Text>();
        UIPlanetView planetView = Make<UIPlanetView>();
        planetView.newBiome = newBiome;
        UIPlanetView.instance = planetView;

        PlanetViewController planetViewController = Make<PlanetViewController>();
        planetViewController.biomeMicroworld = Make<BiomeScript>();
        planetViewController.biomeWater = Make<BiomeScript>();
        planetViewController.biomeSurface = Make<BiomeScript>();
        typeof(PlanetViewController).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, planetViewController);

        UIRocketView rocketView = Make<UIRocketView>();
        rocketView.upgradeRows = new List<UIRocketUpgradeRow>();
        rocketView.upgradeRocketView = new GameObject("Upgrade Rocket View");
        rocketView.launchRocketView = Make<LaunchRocketView>();
        rocketView.planetReachedView = Make<UIPlanetReached>();
        rocketView.planetReachedView.main = Make<RectTransform>().gameObject;
        UIRocketView.instance = rocketView;

        RocketScript rocket = Make<RocketScript>();
        rocket.stage1 = MakeStage();
        rocket.stage2 = MakeStage();
        rocket.stage3 = MakeStage();
        RocketScript.instance = rocket;

        ResetViewController resetViewController = Make<ResetViewController>();
        resetViewController.exp1 = Make<SpriteRenderer>();
        resetViewController.exp2 = Make<SpriteRenderer>();
        resetViewController.rays = Make<ParticleSystem>();
        ResetViewController.instance = resetViewController;

        UIResetView resetView = Make<UIResetView>();
        resetView.locker = new GameObject("Locker");
        resetView.statsContainer = new GameObject("Stats");
        resetView.bigButtonContainer = new GameObject("Big Button");
        UIResetView.instance = resetView;
    }

    static RocketStageScript MakeStage()
    {
        RocketStageScript stage = Make<RocketStageScript>();
        stage.flame = Make<ParticleSystem>();
        stage.smoke = Make<ParticleSystem>();
        return stage;
    }
}
