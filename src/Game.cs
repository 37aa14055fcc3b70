/*
 * Runs one persistent controller for an incremental game: it holds coins, rubies, mutagen and the
 * list of planets, advances their income each frame and saves the whole state every few seconds.
 * Startup is a chain: Start checks connectivity, OnInternetConnection builds the helper objects
 * and fetches a server timestamp, and TryInit moves on to Init only once that timestamp is known
 * and sign-in has been reported. Init then loads scene 1 and turns saving on. Currency changes go
 * through the Add and Withdraw methods, which notify handlers added through the Register methods.
 * Offline income comes from server time, both when a save is applied and when the app regains
 * focus.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using SimpleJSON;
using System.Text;
using UnityEngine.Events;
using Assets.SimpleAndroidNotifications;
using Scripts.Data;

class Game : MonoBehaviour
{
    /// <summary>
    /// When true, no sign-in controller is created, TryInit may run Init without authentication,
    /// and Init and SaveGame use PlayerPrefs instead of the cloud save.
    /// </summary>
    private bool _isDebugProfiler = false;

    private double _coins;
    private int _ruby;
    private double _mutagen;
    /// <summary>
    /// Mutagen earned in the current run; it moves into _mutagen only through ConvertNewmutagen or
    /// ResetGame.
    /// </summary>
    private double _newMutagen;
    private bool _isAdsRemoved;
    private Planet _curentPlanet;
    private List<Planet> _planets = new List<Planet>();
    /// <summary>
    /// Pending income for time away and that time in seconds. initSaveData or checkPauseTime fills
    /// them, and CheckOfflineProfit uses them once.
    /// </summary>
    private double _offlineProfit;
    private float _offlineTime;

    /// <summary>
    /// Singleton; Start destroys any later copy, so only the first Game survives scene loads.
    /// </summary>
    private static Game _instance;

    public IAPController iapController;
    public GPGSController mGPGSController;
    public AdsController adsController;

    private GameSaver gameSaver;
    public RocketMiniGame rocketMiniGame = null;

    private Booster _booster = null;

    private Upgrader _upgrader = null;

    /// <summary>
    /// Server Unix time taken by getTime or checkPauseTime; zero until a request succeeds.
    /// GlobalTime adds Time.time to it.
    /// </summary>
    private int _timeOnStartGame;

    private UIController _UIController;
    private ViewContainerScript _ViewContainerScript;

    public AudioController audioController;

    private bool _isSound = true;
    private bool _isMusic = true;

    public delegate void UpdateGameStateHandler();
    public delegate void PlanetsUpdateHandler(IList<Planet> planets);
    public delegate void CurentPlanetHandler(Planet planet);
    public delegate void ResetGameHandler();

    private UpdateGameStateHandler _updateGameStateDel;
    private PlanetsUpdateHandler _planetsUpdateDel;
    private ResetGameHandler _resetGameDel;

    /// <summary>
    /// Running score, kept in PlayerPrefs under "scores" and reported through the controller in
    /// AddScores.
    /// </summary>
    private int _scores = 0;

    /// <summary>
    /// Set at the end of Init; SaveGame returns early until then, so an uninitialised state is not
    /// written.
    /// </summary>
    private bool _isInited = false;
    public const string API_URL = "http://torrelix.com/clicker-api.php";
    void Start()
    {
        // A second Game, such as one in a scene that is loaded again, removes itself so the static
        // instance and its state stay single.
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;

        DontDestroyOnLoad(gameObject);

        // Localization starts in English; only these system languages switch it.
        if (Application.systemLanguage == SystemLanguage.Russian || Application.systemLanguage == SystemLanguage.Belarusian)
        {
            Localization.instance.language = "Russian";
        }
        else if (Application.systemLanguage == SystemLanguage.Ukrainian)
        {
            Localization.instance.language = "Ukrainian";
        }

        LoadSoundsOptions();

        // Subscribed before scene 0 is loaded so that the later load of scene 1 from Init is seen;
        // startup always goes on from scene 0.
        SceneManager.sceneLoaded += OnSceneLoaded;
        if (SceneManager.GetActiveScene().buildIndex != 0)
        {
            SceneManager.LoadScene(0);
        }
        // Passing true makes a successful check start the rest of the startup chain.
        StartCoroutine(TestInternet(true));
    }

    /// <summary>
    /// Checks connectivity by fetching up to three hosts in turn: count picks the host, and each
    /// failure retries with the next one. Example: counts 0, 1 and 2 all fail, so the no-internet
    /// dialog is shown; if any request succeeds and isBeforeLoad is set, OnInternetConnection runs.
    /// The periodic checks from Update pass false, so success there does nothing.
    /// </summary>
    private IEnumerator TestInternet(bool isBeforeLoad = false, int count = 0)
    {
        string url = "http://google.com";
        switch (count)
        {
            case 0:
                url = "http://google.com/";
                break;
            case 1:
                url = "http://app.mi.com/";
                break;
            case 2:
                url = "https://www.aliexpress.com/";
                break;
        }

        WWW www = new WWW(url);
        yield return www;

        if (www.error != null)
        {
            if (count < 2)
            {
                StartCoroutine(TestInternet(isBeforeLoad, count + 1));
            } else
            {
                var dialog = Instantiate(Resources.Load<GameObject>("UI/Prefabs/Dialog"), GameObject.Find("Canvas").transform);
                dialog.GetComponent<UIDialog>().Init(Localization.instance.Get("noIntenetDescr"));
            }
        }
        else
        {
            if (isBeforeLoad)
            {
                OnInternetConnection();
            }
        }
        www.Dispose();
    }

    /// <summary>
    /// Builds the objects the rest of the game reads (saver, booster, upgrader, ads, purchases),
    /// then asks for server time. The sign-in controller gets TryInit as its callback, so Init
    /// starts from whichever of sign-in or getTime finishes last.
    /// </summary>
    private void OnInternetConnection()
    {
        gameSaver = new GameSaver();

        _booster = new Booster();

        _upgrader = new Upgrader();

        AdsController.Init();
        iapController = new IAPController();

        if (!_isDebugProfiler)
        {
            mGPGSController = new GPGSController(new GPGSController.InitGame(TryInit));
        }

        adsController = AdsController.instance;

        StartCoroutine(getTime());
    }

    /// <summary>
    /// Scene 1 is the game scene; its canvas and view container are looked up here, so uiController
    /// is null before it loads. Pending offline income is shown or added once the UI exists. The
    /// repeating daily reminder is cancelled and scheduled again on each load, so only one stays
    /// queued.
    /// </summary>
    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (SceneManager.GetActiveScene().buildIndex == 1)
        {
            _UIController = GameObject.Find("Canvas").GetComponent<UIController>();
            _ViewContainerScript = GameObject.Find("View Container").GetComponent<ViewContainerScript>();
            _UIController.SelectScreen(EScreen.PLANET);

            CheckOfflineProfit();

            Tutorial.GetInstance().OnSceneLoaded();
         
            NotificationManager.CancelAll();

            NotificationManager.SendWithAppIconRepeat(
                triggerIn: TimeSpan.FromDays(1),
                repeatIn: TimeSpan.FromDays(1),
                title: Localization.instance.Get("permanentInviteTitle"),
                message: Localization.instance.Get("permanentInviteDescription"),
                color: new Color(0, 0.6f, 1),
                smallIcon: NotificationIcon.Message);

            Debug.Log("Notifications");
        }
    }

    /// <summary>
    /// Seconds since the last autosave and since the last connectivity check.
    /// </summary>
    float saveDeltaTime = 0f;
    float timeInternetUpdateDelta = 0f;
    void Update()
    {
        timeInternetUpdateDelta += Time.deltaTime;
        if (timeInternetUpdateDelta > 60f)
        {
            StartCoroutine(TestInternet());
            timeInternetUpdateDelta = 0f;
        }

        // Each planet advances its own income every frame; new mutagen is added in whole-second
        // steps.
        CalcProfit();

        CalcNewMutagen();

        if (rocketMiniGame != null)
        {
            rocketMiniGame.Update();
        }

        saveDeltaTime += Time.deltaTime;
        // saveTime is 5, so autosave runs about every five seconds, to PlayerPrefs in the Windows
        // editor and to the cloud save elsewhere.
        if (saveDeltaTime >= saveTime)
        {
            SaveGame(Application.platform == RuntimePlatform.WindowsEditor);
            saveDeltaTime = 0f;
        }
    }

    private void TryInit()
    {
        // GlobalTime is only truncated seconds since launch until getTime stores the server
        // timestamp in _timeOnStartGame. This guard waits for that value.
        if (_timeOnStartGame > 0)
        {
            // Outside debug mode, the sign-in controller must also report authentication.
            if (_isDebugProfiler || (mGPGSController != null && mGPGSController.IsAuthenticated))
            {
                Init();
            }
        }
    }

    /// <summary>
    /// In debug mode the state comes from PlayerPrefs or a fresh start. Otherwise _planets holds
    /// whatever LoadGame restored, and an empty list starts a new game. The last planet, the newest
    /// one unlocked, becomes current before scene 1 loads.
    /// </summary>
    private void Init()
    {
        if (_isDebugProfiler)
        {
            if (PlayerPrefs.HasKey("save"))
            {
                LoadGameLocal();
            } else
            {
                StartNewGame();
            }
        }

        if (planets.Count == 0)
        {
            StartNewGame();
        }

        setCurrentPlanet(planets[planets.Count - 1]);

        audioController = AudioController.Create();

        // Loading scene 1 triggers OnSceneLoaded, which applies pending offline income.
        SceneManager.LoadScene(1);

        _isInited = true;
    }

    private void StartNewGame()
    {
        // Deletes every PlayerPrefs key, including the local save, the sound and music choices and
        // the score, before currencies and planets are reset.
        PlayerPrefs.DeleteAll();

        _upgrader.Init();
        _booster.Init();

        _isAdsRemoved = false;
        _mutagen = 0d;
        _newMutagen = 0d;
        _ruby = 0;
        _coins = 0d;

        CreateNewSolarSystem();

        // Reports the new game to the web API; the reply is only logged.
        instance.APIRequest("start-new-game");
    }

    /// <summary>
    /// Prestige reset: the run's new mutagen is banked first, because CreateNewSolarSystem zeroes
    /// _newMutagen. The game then restarts with one planet, upgrades reset by the upgrader and 20
    /// coins. Example: mutagen 10 and new mutagen 4.2 give mutagen 15, since AddMutagen rounds 14.2
    /// up.
    /// </summary>
    public void ResetGame()
    {
        ResetViewController.instance.PlayResetAnimation();
        UIResetView.instance.Lock();

        AddMutagen(_newMutagen);
        CreateNewSolarSystem();
        _coins = 20d;
        if (_resetGameDel != null)
        {
            _resetGameDel();
        }
    }

    /// <summary>
    /// Moves new mutagen into the spendable total without resetting the run; AddMutagen rounds the
    /// sum up.
    /// </summary>
    public void ConvertNewmutagen()
    {
        AddMutagen(_newMutagen);
        _newMutagen = 0d;

        instance.APIRequest("convert-mutagen");
    }
    /// <summary>
    /// Starts a solar system with only the first planet; coins and new mutagen are zeroed, and
    /// UpdateState tells listeners.
    /// </summary>
    private void CreateNewSolarSystem()
    {
        _newMutagen = 0d;
        _coins = 0d;

        _upgrader.ResetUpgrades();

        _planets.Clear();
        addNewPlanet(true);

        UpdateState();
    }


    /// <summary>
    /// Unlocks the next planet in EPlanet order, since the new planet's type is the current count
    /// cast to the enum. Example: with 3 planets, the fourth enum value is added. Once every enum
    /// value has a planet, the call returns without change. The new planet becomes current and
    /// unlocks its achievement if it is listed below.
    /// </summary>
    public void addNewPlanet(bool isCurent = false)
    {
        if (_planets.Count >= Enum.GetValues(typeof(EPlanet)).Length)
        {
            return;
        }

        Planet planet = new Planet((EPlanet)_planets.Count);
        _planets.Add(planet);

        setCurrentPlanet(planet);

        UpdatePlanets();

        switch (planet.ePlanet)
        {
            case EPlanet.MOON:
                mGPGSController.AddAchievement("ACHIEVEMENT_MOON_ID");
                break;
            case EPlanet.MARS:
                mGPGSController.AddAchievement("ACHIEVEMENT_MARS_ID");
                break;
            case EPlanet.VENUS:
                mGPGSController.AddAchievement("ACHIEVEMENT_VENUS_ID");
                break;
            case EPlanet.MERCURY:
                mGPGSController.AddAchievement("ACHIEVEMENT_MERCURY_ID");
                break;
            case EPlanet.JUPITER:
                mGPGSController.AddAchievement("ACHIEVEMENT_JUPITER_ID");
                break;
            case EPlanet.SATURN:
                mGPGSController.AddAchievement("ACHIEVEMENT_SATURN_ID");
                break;
            case EPlanet.URANUS:
                mGPGSController.AddAchievement("ACHIEVEMENT_URANUS_ID");
                break;
            case EPlanet.NEPTUNE:
                mGPGSController.AddAchievement("ACHIEVEMENT_NEPTUNE_ID");
                break;
            case EPlanet.SUN:
                mGPGSController.AddAchievement("ACHIEVEMENT_SUN_ID");
                break;
        }
    }

    /// <summary>
    /// Refreshes each biome's data on every planet; AddMutagen calls it so biomes are recomputed
    /// whenever mutagen changes.
    /// </summary>
    public void UpdateBiomes()
    {
        foreach (Planet planet in planets)
        {
            foreach (Biome biome in planet.biomes)
            {
                biome.UpdateData();
            }
        }
    }

    /// <summary>
    /// Part of a second carried between frames for CalcNewMutagen.
    /// </summary>
    float t = 0f;
    /// <summary>
    /// Adds the per-second mutagen amount once for each whole second that has passed and keeps the
    /// remainder. Example: a 2.5 s frame adds it twice and leaves t = 0.5.
    /// </summary>
    private void CalcNewMutagen()
    {
        t += Time.deltaTime;
        while (t >= 1)
        {
            t--;
            _newMutagen += Balance.GetNewMetagenSecProfit();
        }
    }

    private void CalcProfit()
    {
        foreach (Planet planet in _planets)
        {
            planet.Update();
        }
    }

    /// <summary>
    /// Spends coins only if the balance covers the whole amount; on false nothing changes and
    /// listeners are not notified.
    /// </summary>
    public bool WithdrawCoins(double coinsP)
    {
        if (coinsP <= _coins)
        {
            _coins -= coinsP;
            UpdateState();
            return true;
        }
        return false;
    }

    public bool WithdrawMutagen(double mutagenP)
    {
        // The cost is rounded up for the check, and the balance is rounded up after the
        // subtraction. Example: mutagen 10, cost 3.2: 4 <= 10 passes, and mutagen becomes
        // ceil(6.8) = 7.
        if (Math.Ceiling(mutagenP) <= _mutagen)
        {
            _mutagen = Math.Ceiling(_mutagen - mutagenP);
            UpdateState();
            return true;
        }
        return false;
    }

    public bool WithdrawRuby(int rubyP)
    {
        if (rubyP <= _ruby)
        {
            _ruby -= rubyP;
            UpdateState();
            return true;
        }
        return false;
    }

    public void AddCoins(double coinsP)
    {
        _coins += coinsP;
        UpdateState();
    }

    /// <summary>
    /// Keeps mutagen a whole number by rounding up. Example: 5 + 0.3 gives 6.
    /// </summary>
    public void AddMutagen(double mutagenP)
    {
        _mutagen = Math.Ceiling(_mutagen + mutagenP);
        UpdateBiomes();
        UpdateState();
    }

    public void AddRuby(int rubyP)
    {
        _ruby += rubyP;
        UpdateState();
    }

    /// <summary>
    /// Restores the PlayerPrefs save and makes the newest planet current. In scene 0 only the state
    /// is set. In the game scene, reset, state and planet handlers run so the views rebuild from
    /// the loaded planets.
    /// </summary>
    public void LoadGameLocal()
    {
        initSaveData(gameSaver.Load());

        setCurrentPlanet(planets[planets.Count - 1]);

        UpdateState();

        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            Debug.Log("LoadGame TryInit");
        }
        else
        {
            Debug.Log("LoadGame reset");
            if (_resetGameDel != null) _resetGameDel();

            UpdateState();
            UpdatePlanets();
        }
    }

    /// <summary>
    /// Copies a save into the live fields; a save with version below 2 is dropped and a new game
    /// starts instead.
    /// </summary>
    private void initSaveData(SaveData saveData)
    {
        if (saveData.version < 2)
        {
            StartNewGame();
            return;
        }

        _isAdsRemoved = saveData.isAdRemoved;
        _coins = saveData.coins;
        _mutagen = saveData.mutagen;
        _newMutagen = saveData.newMutagen;
        _ruby = saveData.ruby;

        // Seconds since the save. The booster keeps its end time, so boosted seconds are
        // min(offline, booster time left at the save). Example: 300 s offline with 120 s of boost
        // left gives 120 boosted; 60 s offline gives 60 boosted.
        float timeInOfflineStart = (int)(GlobalTime - saveData.time);
        float timeOfflineBoost = Mathf.Clamp(saveData.boosterSave.intTime - saveData.time, 0, timeInOfflineStart);
        _booster.Init(saveData.boosterSave);

        _upgrader.Init(saveData.upgraderSave);

        
        // Replaces the planet list with planets built from each saved record, in saved order.
        _planets.Clear();
        foreach (PlanetSave pSave in saveData.planetSaves)
        {
            _planets.Add(new Planet(pSave));
        }

        // This must come after the planets and the booster are restored, because GetProfitPerTime
        // reads both _planets and the booster multiplier.
        _offlineProfit = GetProfitPerTime(timeInOfflineStart, timeOfflineBoost);
        _offlineTime = timeInOfflineStart;
    }

    /// <summary>
    /// Restores state from save bytes holding UTF-8 JSON; any exception while parsing or applying
    /// them falls back to a new game. During startup (scene 0) it goes on to TryInit. In the game
    /// scene it selects the newest planet again and tells reset, state and planet handlers so the
    /// views rebuild.
    /// </summary>
    public void LoadGame(byte[] data)
    {
        Debug.Log("LoadGame");
        try
        {
            SaveData saveData = JsonUtility.FromJson<SaveData>(Encoding.UTF8.GetString(data));
            initSaveData(saveData);
        }
        catch
        {
            StartNewGame();
        }


        if (SceneManager.GetActiveScene().buildIndex == 0)
        {
            TryInit();
            Debug.Log("LoadGame TryInit");
        } else
        {
            setCurrentPlanet(planets[planets.Count - 1]);
            Debug.Log("LoadGame reset");
            if (_resetGameDel != null) _resetGameDel();

            UpdateState();
            UpdatePlanets();
        }
    }

    /// <summary>
    /// Save format version written by SaveGame; initSaveData rejects saves below 2.
    /// </summary>
    const int version = 2;
    private int saveTime = 5;

    /// <summary>
    /// Builds a SaveData snapshot: currencies, server-based time, booster multiplier and end time,
    /// upgrade levels, owned upgrade ids and each planet's save record. It writes to PlayerPrefs
    /// when isLocal or the debug flag is set; otherwise it passes UTF-8 JSON bytes to the sign-in
    /// controller under the name SaveGame.
    /// </summary>
    public void SaveGame(bool isLocal = false)
    {
        if (!_isInited) return;

        SaveData saveData = new SaveData();
        saveData.version = version;

        saveData.isAdRemoved = _isAdsRemoved;
        saveData.coins = _coins;
        saveData.ruby = _ruby;
        saveData.mutagen = _mutagen;
        saveData.planetSaves = new PlanetSave[_planets.Count];
        // GlobalTime is anchored to server time, so the loading side subtracts this from its own
        // GlobalTime to get the seconds away.
        saveData.time = GlobalTime;
        saveData.newMutagen = _newMutagen;

        saveData.boosterSave = new BoosterSave();
        saveData.boosterSave.multiplier = _booster.multiplier;
        saveData.boosterSave.intTime = _booster.time;

        UpgraderSave upgraderSave = new UpgraderSave();
        upgraderSave.paringChanceLevel = _upgrader.ParingChanceLevel;
        upgraderSave.multiplierCoinsLevel = _upgrader.MultiplierCoinsLevel;
        upgraderSave.boosterLevel = _upgrader.BoosterLevel;

        IList<Upgrade> upgrades = _upgrader.OwnedUpgrades;
        upgraderSave.biomeUpgradeIds = new int[upgrades.Count];
        for(int i = 0; i < upgrades.Count; i++)
        {
            upgraderSave.biomeUpgradeIds[i] = upgrades[i].id;
        }

        IList<MutagenUpgrade> mUpgrades = _upgrader.OwnedMUpgrades;
        upgraderSave.mutagenUpgradeIds = new int[mUpgrades.Count];
        for (int i = 0; i < mUpgrades.Count; i++)
        {
            upgraderSave.mutagenUpgradeIds[i] = mUpgrades[i].id;
        }

        saveData.upgraderSave = upgraderSave;

        for (int i = 0; i < _planets.Count; i++)
        {
            saveData.planetSaves[i] = _planets[i].planetSave;
        }
        
        if (isLocal || _isDebugProfiler)
        {
            gameSaver.Save(saveData);
        } else
        {
            mGPGSController.saveGame(Encoding.UTF8.GetBytes(JsonUtility.ToJson(saveData)), "SaveGame");
        }
    }

    /// <summary>
    /// Grants the income for the given number of seconds at once, with no booster share.
    /// </summary>
    public void RewindTime(float time)
    {
        double profit = GetProfitPerTime(time);
        _coins += profit;
        UpdateState();
    }

    private void CheckOfflineProfit()
    {
        if (_offlineProfit > 0)
        {
            // Absences over OfflineTimeForAd (20 min) go through the income dialog; shorter ones
            // are added directly. Both are cleared afterwards so they are applied only once.
            if (_offlineTime > Data.OfflineTimeForAd)
            {
                _UIController.ShowMulIncomeDialog(_offlineProfit);
            }
            else
            {
                AddCoins(_offlineProfit);
            }
            _offlineProfit = 0;
            _offlineTime = 0;
        }
    }

    /// <summary>
    /// Sums income over every biome of every planet for time seconds, of which boosterTime seconds
    /// earn the booster multiplier. Example: profit 10 per 2 s, time 100, boosterTime 20,
    /// multiplier 2: boosted 10*(20/2)*2 = 200, plain 10*(80/2) = 400, total 600. Callers clamp
    /// boosterTime to at most time, so the plain part is not negative.
    /// </summary>
    public double GetProfitPerTime(float time, float boosterTime = 0f)
    {
        double profitFull = 0d;
        double boosterProfit = 0d;
        foreach (Planet planet in _planets)
        {
            foreach (Biome biome in planet.biomes)
            {
                boosterProfit = biome.profit * (boosterTime / biome.profitTime) * _booster.multiplier;
                profitFull += biome.profit * ((time - boosterTime) / biome.profitTime) + boosterProfit;
            }
        }

        return profitFull;
    }

    /// <summary>
    /// _booster is set in OnInternetConnection, so focus events before then are ignored.
    /// </summary>
    void OnApplicationFocus(bool focus)
    {
        if (focus && _booster != null)
        {
            StartCoroutine(checkPauseTime());
        }
    }

    /// <summary>
    /// Compares fresh server time with GlobalTime and counts the difference as time away. The
    /// boosted part is clamped to the booster's remaining time, and the income is applied at once
    /// through CheckOfflineProfit.
    /// </summary>
    private IEnumerator checkPauseTime()
    {
        UnityWebRequest www = UnityWebRequest.Get("http://www.convert-unix-time.com/api?timestamp=now");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            // Get the results:
            JSONNode json = JSON.Parse(www.downloadHandler.text);
            string timestamp = json["timestamp"].Value;
            int endOfflineTime = int.Parse(timestamp);
            int timeInOffline = endOfflineTime - GlobalTime;
            float timeOfflineBoost = Mathf.Clamp(_booster.time - GlobalTime, 0, timeInOffline);

            _offlineProfit = GetProfitPerTime(timeInOffline, timeOfflineBoost);
            _offlineTime = timeInOffline;
            CheckOfflineProfit();

            // Re-anchors GlobalTime to the fetched server time so that the same gap is not counted
            // again on the next focus.
            _timeOnStartGame = endOfflineTime - (int)Time.time;
        }
        www.Dispose();
    }

    public void AdReward()
    {
        UpdateState();
    }

    /// <summary>
    /// Linear search; returns null for a planet type that is not unlocked yet.
    /// </summary>
    public Planet getPlanet(EPlanet ePlanet)
    {
        foreach (Planet planet in _planets)
        {
            if (ePlanet == planet.ePlanet)
            {
                return planet;
            }
        }
        return null;
    }

    public void SelectPlanet(Planet planet)
    {
        setCurrentPlanet(planet);
        PlanetViewController.instance.SetPlanet(planet);
    }

    /// <summary>
    /// Notifies every current-planet handler on each call, even when the same planet is set again.
    /// </summary>
    private void setCurrentPlanet(Planet curentPlanet)
    {
        _curentPlanet = curentPlanet;
        if (_curentPlanetDel != null)
        {
            _curentPlanetDel(_curentPlanet);
        }
    }

    public Planet GetCurrentPlanet()
    {
        return _curentPlanet;
    }

    /// <summary>
    /// Assumes at least one planet, which Init makes sure of.
    /// </summary>
    public Planet GetLastPlanet()
    {
        return planets[planets.Count - 1];
    }

    /// <summary>
    /// Hides the remove-ads offer in the donate screen; this needs scene 1 loaded, since
    /// uiController comes from it.
    /// </summary>
    public void RemoveAds()
    {
        _isAdsRemoved = true;
        uiController.GetScreenScript<UIDonateView>().setRemoveAdsActive(!_isAdsRemoved);
    }

    private void UpdateState()
    {
        if (_updateGameStateDel != null)
        {
            _updateGameStateDel();
        }
    }

    private void UpdatePlanets()
    {
        if (_planetsUpdateDel != null)
        {
            _planetsUpdateDel(planets);
        }
    }

    /// <summary>
    /// Adds the handler and calls it once right away, so a new view shows the current state without
    /// waiting for a change.
    /// </summary>
    public void RegisterUpdateState(UpdateGameStateHandler del)
    {
        _updateGameStateDel += del;
        del();
    }

    public void UnRegisterUpdateState(UpdateGameStateHandler del)
    {
        _updateGameStateDel -= del;
    }

    public void RegisterPlanetsUpdate(PlanetsUpdateHandler del)
    {
        _planetsUpdateDel += del;
        del(planets);
    }

    /// <summary>
    /// Unlike the other Register methods, this calls the whole multicast event, so handlers
    /// registered earlier also get the current planet again.
    /// </summary>
    public void RegisterCurentPlanetUpdate(CurentPlanetHandler del)
    {
        _curentPlanetDel += del;
        _curentPlanetDel(_curentPlanet);
    }

    /// <summary>
    /// Reset handlers are not called on registration; they run from ResetGame and from loads made
    /// in the game scene.
    /// </summary>
    public void RegisterResetGame(ResetGameHandler del)
    {
        _resetGameDel += del;
    }

    /// <summary>
    /// Fetches the current Unix time from a web service, stores it as _timeOnStartGame and tries to
    /// start the game. On failure only the error is logged, so TryInit is not reached from here.
    /// </summary>
    public IEnumerator getTime()
    {
        UnityWebRequest www = UnityWebRequest.Get("http://www.convert-unix-time.com/api?timestamp=now");
        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            // Get the results:
            JSONNode json = JSON.Parse(www.downloadHandler.text);
            string timestamp = json["timestamp"].Value;

            _timeOnStartGame = int.Parse(timestamp);

            TryInit();
        }
    }

    public double coins { get { return _coins; } }
    public int TimeOnStartGame { get { return _timeOnStartGame; } }
    /// <summary>
    /// Current Unix time in whole seconds, estimated from the server anchor plus seconds since
    /// launch.
    /// </summary>
    public int GlobalTime { get { return _timeOnStartGame + (int)Time.time; } }
    public bool isAdsRemoved { get { return _isAdsRemoved; } }
    public int ruby { get { return _ruby; } }
    public double mutagen { get { return _mutagen; } }
    public double newMutagen { get { return _newMutagen; } }
    public bool isInited { get { return _isInited; } }
    public static Game instance { get { return _instance; } }

    /// <summary>
    /// A read-only wrapper, so callers can't add or remove planets; only addNewPlanet and the load
    /// and reset paths change the list.
    /// </summary>
    public IList<Planet> planets { get { return _planets.AsReadOnly(); } }
    public Booster booster { get { return _booster; } }
    public Upgrader upgrader { get { return _upgrader; } }
    public UIController uiController { get { return _UIController; } }
    public ViewContainerScript ViewContainerScript { get { return _ViewContainerScript; } }

    /// <summary>
    /// Setting either option writes it to PlayerPrefs at once (1 on, 0 off).
    /// </summary>
    public bool IsSound
    {
        get { return _isSound; }
        set {
            _isSound = value;
            PlayerPrefs.SetInt("sound", _isSound ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public bool IsMusic
    {
        get { return _isMusic; }
        set
        {
            _isMusic = value;
            PlayerPrefs.SetInt("music", _isMusic ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Missing keys default to sound and music on and a score of zero; Start calls this before the
    /// options are used.
    /// </summary>
    public void LoadSoundsOptions()
    {
        _isSound = PlayerPrefs.GetInt("sound", 1) == 0 ? false : true;
        _isMusic = PlayerPrefs.GetInt("music", 1) == 0 ? false : true;
        _scores = PlayerPrefs.GetInt("scores", 0);
    }

    public void AddScores(int value)
    {
        _scores += value;
        PlayerPrefs.SetInt("scores", _scores);
        PlayerPrefs.Save();
        mGPGSController.ReportScore(_scores);
    }

    /// <summary>
    /// Starts the minigame on the newest planet and hides the top and bottom panels. Update drives
    /// it while rocketMiniGame is set, and StopRocketMiniGame clears it and shows the panels again.
    /// </summary>
    public RocketMiniGame StartRocketMiniGame()
    {
        rocketMiniGame = new RocketMiniGame(GetLastPlanet());
        instance.uiController.SelectScreen(EScreen.ROCKET);
        uiController.topPanel.SetActive(false);
        uiController.bottomPanel.SetActive(false);
        return rocketMiniGame;
    }

    public void StopRocketMiniGame()
    {
        rocketMiniGame = null;
        uiController.topPanel.SetActive(true);
        uiController.bottomPanel.SetActive(true);
    }

    /// <summary>
    /// Final save on quit, to PlayerPrefs only in the Windows editor, the same as the autosave.
    /// </summary>
    private void OnApplicationQuit()
    {
       SaveGame(Application.platform == RuntimePlatform.WindowsEditor);
    }

    /// <summary>
    /// Fire-and-forget call to the web API; every request carries the method name, the device
    /// identifier and the platform, and the reply is only logged.
    /// </summary>
    public void APIRequest(string method, WWWForm form = null)
    {
        StartCoroutine(APIRequestCoroutine(method, form));
    }

    private IEnumerator APIRequestCoroutine(string method, WWWForm form = null)
    {
        if (form == null) form = new WWWForm();
        form.AddField("method", method);
        form.AddField("deviceId", SystemInfo.deviceUniqueIdentifier);
        form.AddField("platform", Application.platform.ToString());
        using (UnityWebRequest www = UnityWebRequest.Post(API_URL, form))
        {
            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.LogError("APIRequest Error: " + www.error);
            }
            else
            {
                Debug.LogWarning(www.downloadHandler.text);
            }
        }
    }

    public void RankApp()
    {
        Application.OpenURL("market://details?id=com.selmezo.evolutionclicker");
    }

    /// <summary>
    /// Invoked by setCurrentPlanet and RegisterCurentPlanetUpdate.
    /// </summary>
    private event CurentPlanetHandler _curentPlanetDel;
}
