/*
 * Drives the game's lifecycle as a persistent singleton. Start shows the intro with the tank
 * disabled, and StartGame moves into GAME and sets up the run's starting checkpoint, enemies,
 * power-ups and booster. FinishGame or EndGame then record statistics and show the summary. The
 * state field gates transitions: StartGame acts only outside GAME, Pause only in GAME, and Resume
 * only in PAUSE. Restart and return to menu go through a restart ad, reset timeScale to 1, reload
 * the active scene and re-initialize from a one-shot sceneLoaded handler, with SaveAll writing
 * player data and settings around each reload, at game end and on quit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Debug = UnityEngine.Debug;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Advertisements;
using GooglePlayGames.BasicApi;

public class GameManager : PersistentSingleton<GameManager>
{
    private static string versionPrefix = "Alpha";
    public static string Version = "0.8.3";

    public const bool UNLOCKALL = false;
    
    public enum GameMode { STORY, ENDLESS }
    public GameMode Mode { get; private set; }

    public enum GameState { INTRO, MENU, TUTORIAL, GAME, SUMMARY, PAUSE, ENDGAMESEQUENCE }
    public GameState state;

    public GameObject playerPrefab;

    public bool PlayerRevived { get; set; }
    public bool DisableHud { get; set; }
    public bool DisableIntelPopups { get; set; }
    public bool DisableSkwarki { get; set; }

    public bool isFirstRun;

    public bool restartDisabled;

    public PowerUpData.PowerUpType? newlyUnlockedPowerup;

    [HideInInspector] public static Resolution DefaultResolution;

    [HideInInspector] public static string CurrentDate;

    [HideInInspector] public PlayerTank Player;

    [HideInInspector] public SettingsData settings;

    private HUDScreen hud;

    private static bool isDefaultResolutionSet;

    private float timePlayed;

    private float StartGameTime;

    [HideInInspector] public float spawnDistanceBeforeFirstCheckpoint = 24;
    /// <summary>
    /// Unlocked once lifetime intel reaches the threshold from GlobalSettings; with a threshold of
    /// 500, 499 intel is locked and 500 unlocks.
    /// </summary>
    public bool IsBoosterUnlocked 
    {
        get
        {
            return PlayerData.TotalStatistics.intelCollected >= GlobalSettings.BoosterUnlockIntel;
        }
    }
    /// <summary>
    /// Active while permanent boost mode is set, or for BoosterDurationMinutes after the last
    /// rewarded ad: with a 5-minute duration, an ad watched 3 minutes ago still counts and one
    /// watched 6 minutes ago does not.
    /// </summary>
    public bool IsBoosterActive 
    {
        get
        {
            return PersistentSingleton<PlayerData>.Instance.PermanentBoostMode || PersistentSingleton<PlayerData>.Instance.LastRewardedAdTime.AddMinutes(GlobalSettings.BoosterDurationMinutes) > DateTime.Now;
        }
    }
    /// <summary>
    /// Remaining booster time as MM:SS, empty in permanent mode. With 5 minutes and 3 min 20 s
    /// elapsed the span is 1 min 40 s, so the minutes floor to 1 and the result is "01:40".
    /// </summary>
    public string BoosterTimer 
    {
        get
        {
            if (PersistentSingleton<PlayerData>.Instance.PermanentBoostMode) return string.Empty;

            TimeSpan span = TimeSpan.FromMinutes(GlobalSettings.BoosterDurationMinutes) - DateTime.Now.Subtract(PersistentSingleton<PlayerData>.Instance.LastRewardedAdTime);

            return Mathf.FloorToInt((float) span.TotalMinutes).ToString("00") + ":" + span.Seconds.ToString("00"); 
        }
    }

    void OnGUI()
    {
    }

    public override void Awake()
    {
        base.Awake();

        if (Instance != null)
        {
            Instance.InitializePlayer();
        }

        // Added on every Awake that runs; a copy that base.Awake destroys removes its own handler
        // in OnDestroy.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
    }

    /// <summary>
    /// Runs after every scene load, including the reloads from restart and back-to-menu, freeing
    /// assets the previous scene left unreferenced.
    /// </summary>
    public void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        Resources.UnloadUnusedAssets();
        Debug.Log("Removed unused assets");
    }

    // Use this for initialization
    void Start ()
    {
        // Counts launches in PlayerPrefs; isFirstRun is set only when the key did not exist yet,
        // so it stays false on every later launch.
        if (PlayerPrefs.HasKey("TimesLaunched"))
        {
            PlayerPrefs.SetInt("TimesLaunched", PlayerPrefs.GetInt("TimesLaunched") + 1);
        }
        else
        {
            PlayerPrefs.SetInt("TimesLaunched", 1);
            isFirstRun = true;
        }

        state = GameState.INTRO;
        Mode = GameMode.STORY;
        CurrentDate = MyUtils.DateToString(DateTime.Now);

        // InitializePlayer must run before DisableFunctions below, which needs the Player
        // reference; the tank stays disabled through the intro until StartGame enables it.
        InitializePlayer();
        Initialize();

        Player.DisableFunctions(true);
        

        Version = versionPrefix + " " + Version;
        hud = ScreenManager.GetScreen<HUDScreen>();
        ScreenManager.ShowScreen<IntroScreen>();
        
    }

    void Initialize()
    {
        Application.targetFrameRate = 60;

        // DefaultResolution is captured only once per process through a static flag, so every
        // later UpdateResolution scales from the same base.
        if (!isDefaultResolutionSet)
        {
            DefaultResolution = Screen.currentResolution;
            isDefaultResolutionSet = true;
            UpdateResolution();
        }

        // A version of -1 is passed when no settings have been saved yet; SaveAll stores the
        // version next to the data.
        settings = SettingsData.DeserializeData(PlayerPrefs.GetString("SettingsData"), PlayerPrefs.GetInt("SettingsDataVersion", -1));
        UpdateResolution();
        CameraScript.ApplySettings();

        AnalyticsManager.Initialize();
    }

    void InitializePlayer()
    {
        // Re-fetches the tank from the loaded scene; after a reload the old reference belongs to
        // the previous scene, so restart calls this again before StartGame.
        Player = FindObjectOfType<PlayerTank>();

		Physics2D.gravity = new Vector2(0,-9.81f);

        GC.Collect();
    }

    void OnApplicationPause(bool pauseStatus)
    {

    }

    private void OnApplicationQuit()
    {
        SaveAll();
    }

    public void StartGame(GameMode mode)
    {
        if (state != GameState.GAME)
        {
            Mode = mode;

            // Resuming at the last checkpoint switches to ENDLESS whatever mode was requested,
            // which also keeps InteractablesManager from spawning checkpoints, since it runs only
            // in STORY.
            if (PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex == LevelManager.Checkpoints.Count - 1)
            {
                Mode = GameMode.ENDLESS;
            }    

            CurrentDate = MyUtils.DateToString(System.DateTime.Now);

            InputManager.Unlock();
            Player.DisableFunctions(false);

            if (state == GameState.MENU || state == GameState.TUTORIAL)
            {
                CameraScript.ChangeMode(CameraScript.CameraMode.Game);
            }
            AudioManager.PlayJingle("game_new"); 
            ScreenManager.HideScreen<TutorialScreen>();
            ScreenManager.ShowScreen<StreakScreen>();
            ScreenManager.ShowScreen<SpeechBubblesScreen>();
            Instance.PlayerRevived = false;
            PlayerData.currentCheckpointsInaRow = 0;

            // The previous best for this level is kept before EndGameSequence can overwrite
            // TopDistance.
            PlayerData.previousBestDistance = PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel];

            PlayerData.startCheckpointIndex = PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex;
            PlayerData.startDistance = Player.transform.position.x;
            PlayerData.startCheckpointPosition = LevelManager.Checkpoints[PlayerData.startCheckpointIndex].Distance;
            
            // Past the first checkpoint the reference position moves back by the spawn offset, 14
            // units when entering from menu or tutorial and 24 otherwise: a checkpoint at 300
            // becomes 286 or 276. SpawnCheckpoint subtracts this value from each checkpoint
            // distance.
            if (PlayerData.startCheckpointIndex > 0)
            {
				if (state == GameState.MENU || state == GameState.TUTORIAL)
				{
					PlayerData.startCheckpointPosition -= spawnDistanceBeforeFirstCheckpoint - 10;
				}
				else
				{
					PlayerData.startCheckpointPosition -= spawnDistanceBeforeFirstCheckpoint;
				}
            }
            else
            {
                ScreenManager.ShowScreen<HUDScreen>();
            }

			if (state == GameState.MENU || state == GameState.TUTORIAL)
			{
				EnemyManager.StartGeneratingEnemies(-2);
			}
			else
			{
				EnemyManager.StartGeneratingEnemies(15);
			}

            PowerUpsManager.StartGeneratingPowerUps();
            InteractablesManager.Initialize();

            // Set only after the MENU/TUTORIAL checks above, which read the state the run was
            // started from; InteractablesManager.Update begins spawning only once this is GAME.
            state = GameState.GAME;
            // Start of the run for EndGame's playtime and SetCheckpoint's timings; Time.time is
            // scaled, so time paused at timeScale 0 does not count.
            timePlayed = Time.time;

            if (PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel] > 0)
            {
                FindObjectOfType<GroundGenerator>().CheckRecord();
            }

            // Each configured booster power-up is applied at the level the player has unlocked it
            // to, plus the bonus hit point.
            if (IsBoosterActive)
            {
                var powerups = GlobalSettings.BoosterPowerupsOnStart;

                foreach (var powerup in powerups)
                {
                    Singleton<PowerUpsManager>.Instance.ApplyPowerUp(powerup, PlayerData.powerUpsData[powerup].UnlockedLevel, true);
                }

                ApplyBonusHP();
            }

            StartGameTime = Time.time;

            PersistentSingleton<SocialManager>.Instance.GetScores(LevelManager.CurrentLevel, LeaderboardCollection.Social);

            AnalyticsManager.SendEvent(AnalyticsEventType.GameStart, 0);
        }
    }

    /// <summary>
    /// Starts a fresh booster window from now, so IsBoosterActive stays true for the configured
    /// duration.
    /// </summary>
    public void ActivateBooster()
    {
        PersistentSingleton<PlayerData>.Instance.LastRewardedAdTime = DateTime.Now;
        ApplyBonusHP();
    }

    /// <summary>
    /// Adds a hit point only when the option is on and the tank has 1 HP or less, so 1 becomes 2
    /// while 2 or more is left unchanged.
    /// </summary>
    public void ApplyBonusHP()
    {
        if (GlobalSettings.BoosterBonusHP && Player.HP <= 1)
        {
            Player.HP++;    
        }
    }

    public void FinishGame()
    {
        StartCoroutine(EndGameSequence());
        UnlockLevel();
    }

    private void UnlockLevel()
    {
        switch (LevelManager.CurrentLevel)
        {
            case Level.Tundra:
                PersistentSingleton<PlayerData>.Instance.LevelUnlockStates[Level.Swamp] = UnlockState.RecentlyUnlocked;
                SaveAll();
                break;
            case Level.Industrial:
                PersistentSingleton<PlayerData>.Instance.LevelUnlockStates[Level.Swamp] = UnlockState.RecentlyUnlocked;
                SaveAll();
                break;
        }
    }

    /// <summary>
    /// Pause does nothing while the state is ENDGAMESEQUENCE. After a 2-second wait the distance is
    /// set to the last checkpoint's, and TopDistance rises to it if it is at least the stored best.
    /// </summary>
    IEnumerator EndGameSequence()
    {
        state = GameState.ENDGAMESEQUENCE;
        yield return new WaitForSeconds(2);
        CameraScript.ChangeMode(CameraScript.CameraMode.End);
        Player.DisableFunctions(true);
        PlayerData.currentDistance = Utils.Last(LevelManager.Checkpoints).Distance;

        if (PlayerData.currentDistance >= PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel])
        {
            PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel] = PlayerData.currentDistance;
        }
        
        EndGame();
    }

    /// <summary>
    /// The score submitted is the stored best for the level, not this run's distance. gamesPlayed
    /// is incremented first, so a value of 1 marks the first finished game for analytics.
    /// </summary>
    public void EndGame()
    {
        InputManager.Lock();
        state = GameState.SUMMARY;

        PlayerData.TotalStatistics.gamesPlayed++;

        float playtime = Time.time - timePlayed;
        
        PlayerData.TotalStatistics.timePlayed += playtime;
        PersistentSingleton<SocialManager>.Instance.SubmitScore(LevelManager.CurrentLevel, PersistentSingleton<PlayerData>.Instance.TopDistance[LevelManager.CurrentLevel]);

        if (PlayerData.TotalStatistics.gamesPlayed <= 1)
        {
            AnalyticsManager.SendEvent(AnalyticsEventType.FirstGameEnd, playtime);
        }
        else
        {
            AnalyticsManager.SendEvent(AnalyticsEventType.GameEnd, playtime);
        }

        SaveAll();
        StartCoroutine(ShowSummary());
    }

    /// <summary>
    /// Persisting the index makes the next StartGame and checkpoint queue begin from this
    /// checkpoint; the analytics time is seconds since the run started.
    /// </summary>
    public void SetCheckpoint(int index)
    {
        float time = Time.time - timePlayed;
        PlayerData.currentCheckpointsInaRow++;
        PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex = index;
        AnalyticsManager.SendEvent(AnalyticsEventType.CheckpointReached, time);
    }

    IEnumerator ShowSummary()
    {
        AudioManager.PlayJingle("game_summary");

        yield return new WaitForSeconds(1.5f);
        ScreenManager.ShowScreen<SummaryScreen>();
    }

    /// <summary>
    /// The menu return happens in the ad callback, whatever the ad result.
    /// </summary>
    public void BackToMenu()
    {
        PersistentSingleton<UnityAdsManager>.Instance.ShowRestartAdWhenReady(OnAdResultMenu);
    }

    /// <summary>
    /// timeScale is reset because a pause may have left it at 0. LoadScene finishes on the next
    /// frame, so the handler added right after the call still receives this load; it removes itself
    /// after running once.
    /// </summary>
    IEnumerator BackToMenu_Coroutine()
    {
        SaveAll();
        InputManager.Unlock();
        Time.timeScale = 1;

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        SceneManager.sceneLoaded += OnBackToMenu;

        AudioManager.StopAllLoopingSounds();

        yield return null;
    }

    /// <summary>
    /// timeScale is set to 1 first because WaitForSeconds uses scaled time and would not finish at
    /// 0; the reload comes after the given time plus half a second.
    /// </summary>
    public IEnumerator DelayedBack(float time)
    {
        Time.timeScale = 1;

        yield return new WaitForSeconds(time);

        yield return new WaitForSeconds(0.5f);

        SceneManager.LoadScene(SceneManager.GetActiveScene().name);
    }


    /// <summary>
    /// The reload happens in OnAdResult once the ad flow reports back, whatever its result;
    /// progress is saved right away.
    /// </summary>
    public void RestartGame()
    {
        PersistentSingleton<UnityAdsManager>.Instance.ShowRestartAdWhenReady(OnAdResult);
        SaveAll();
    }

    void OnAdResult(ShowResult result, AdType adtype, PlacementState placement)
    {
        RestartLevel();
    }

    void OnAdResultMenu(ShowResult result, AdType adtype, PlacementState placement)
    {
        StartCoroutine(BackToMenu_Coroutine());
    }

    /// <summary>
    /// Resume clears a PAUSE state and its timeScale of 0 before the reload; OnGameRestarted is
    /// registered as a one-shot handler for the async load.
    /// </summary>
    private void RestartLevel()
    {
        ScreenManager.GetScreen<ProcessingScreen>().Hide();
        PersistentSingleton<GameManager>.Instance.Resume();
        SaveAll();
        Time.timeScale = 1;
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        SceneManager.sceneLoaded += OnGameRestarted;
        Debug.Log("Loading level...");
    }

    void OnGameRestarted(Scene arg0, LoadSceneMode arg1)
    {
        PersistentSingleton<TransitionManager>.Instance.FadeIn(0);
        InitializePlayer();
        // A restart from the pause screen arrives in state GAME, which StartGame would ignore.
        state = GameState.SUMMARY;
        StartGame(Mode);
        Time.timeScale = 1;
        ScreenManager.HideScreen<MenuScreen>();
        SceneManager.sceneLoaded -= OnGameRestarted;
        Debug.Log("Level loaded!");
    }

    /// <summary>
    /// Initialize reloads the settings SaveAll has just written and reapplies resolution and camera
    /// settings before the menu is shown.
    /// </summary>
    void OnBackToMenu(Scene arg0, LoadSceneMode arg1)
    {
        SaveAll();
        Initialize();

        state = GameState.MENU;
        PersistentSingleton<TransitionManager>.Instance.FadeIn(0);
        ScreenManager.ShowScreen<MenuScreen>();
        SceneManager.sceneLoaded -= OnBackToMenu;
    }

    /// <summary>
    /// Only a running game can be paused; input is cleared so held controls are not still applied
    /// after resuming.
    /// </summary>
    public void Pause()
    {
        if (state == GameState.GAME)
        {
            TankInputManager.InstanceTIM.ResetInput();
            Instance.Player.ResetInput();
            ScreenManager.ShowScreen<PauseScreen>();
            Time.timeScale = 0;
            InputManager.Lock();
            state = GameState.PAUSE;
        }
    }

    public void DelayedResume(float delay)
    {
        StartCoroutine(DelayResume(delay));
    }

    /// <summary>
    /// Ramps timeScale from 0 back to 1 over the delay using unscaled time, since scaled time would
    /// barely advance. Resume sets state to GAME and timeScale to 1, which the loop then overrides
    /// each frame. With a delay of 2, after 1 second the scale is 1 - 1/2 = 0.5. A delay of 0 skips
    /// the loop, so no division by zero occurs.
    /// </summary>
    IEnumerator DelayResume(float delay)
    {
        ScreenManager.HideScreen<PauseScreen>();

        float resumeTime = Time.unscaledTime + delay;

        Resume();

        while (Time.unscaledTime < resumeTime)
        {
            Time.timeScale = Mathf.Clamp01(1 - ((resumeTime - Time.unscaledTime) / delay));
            yield return null;
        }

        Time.timeScale = 1;
    }

    public void Resume()
    {
        if (state == GameState.PAUSE)
        {
            ScreenManager.HideScreen<PauseScreen>();
            Time.timeScale = 1;
            InputManager.Unlock();
            state = GameState.GAME;
        }
    }

    public void QuitGame()
    {
        Debug.Log("Quitting");
        Application.Quit();
    }

    #region PlayerSelection

    public void ChangeTankRider(TankRider.Type tankRiderType)
    {
        // Unowned riders are ignored unless permanent boost mode is on; Player may be null when no
        // tank is in the scene.
        if (PersistentSingleton<PlayerData>.Instance.UnlockedRiders[tankRiderType] > 0 || PersistentSingleton<PlayerData>.Instance.PermanentBoostMode)
        {
            PlayerData.TankRiderType = tankRiderType;

            if (Player != null)
            {
                Player.ChangeRider(tankRiderType);
            }
        }
    }

    #endregion

    #region Config

    /// <summary>
    /// The settings version is stored next to the data so Initialize can pass it to DeserializeData
    /// on the next load.
    /// </summary>
    public void SaveAll()
    {
        PersistentSingleton<PlayerData>.Instance.SaveAllData();
        PlayerPrefs.SetString("SettingsData", settings.SerializeData());
        PlayerPrefs.SetInt("SettingsDataVersion", SettingsData.Version);
    }

    /// <summary>
    /// Scales from DefaultResolution: visual quality 0 gives 75%, so a 1920x1080 base becomes
    /// 1440x810; any other value keeps full size.
    /// </summary>
    public void UpdateResolution()
    {
        float res = 1.0f;

        if (settings.VisualQuality == 0)
        {
            res = 0.75f;
        }

        Screen.SetResolution((int)(DefaultResolution.width * res), (int)(DefaultResolution.height * res), true);
    }

    public void ChangeVisualQuality()
    {
        settings.VisualQuality++;
        UpdateResolution();
    }

    public void ChangePostProcessQuality()
    {
        settings.PostProcessQuality++;
        CameraScript.ApplySettings();
    }

    public void ChangeBackgroundQuality()
    {
        settings.BackgroundQuality++;
        BackgroundGenerator.ApplySetttings();
    }

    public void ChangeFilmEffect()
    {
        settings.FilmEffect++;
        CameraScript.ApplySettings();
    }
    #endregion
}
