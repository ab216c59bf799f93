using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using CommonTypes;
using UnityEngine;

/// <summary>
/// The player's progress, saved in PlayerPrefs, and the figures of the run in progress.
/// </summary>
public class PlayerData : PersistentSingleton<PlayerData>
{
    // Lifetime, saved.
    public static Statistics TotalStatistics;
    public static TankRider.Type TankRiderType;
    public static FlagMask<Achievements.AchievementType> CompletedAchievements;
    public static Dictionary<PowerUpData.PowerUpType, PowerUpData> powerUpsData = Enum.GetValues<PowerUpData.PowerUpType>().ToDictionary(t => t, t => new PowerUpData());

    // The run in progress. Distances are level distances, as the checkpoints' are, but
    // currentTraveledDistance, which counts from the run's start.
    public static int currentCheckpointsInaRow;
    public static int previousBestDistance;
    public static int startCheckpointIndex;
    public static float startDistance;
    public static float startCheckpointPosition;
    public static int currentDistance;
    public static int currentTraveledDistance;
    public static int intelCollected;
    public static int timeInAir;

    public Dictionary<Level, int> CheckpointIndex;
    public Dictionary<Level, int> TopDistance;
    public Dictionary<Level, UnlockState> LevelUnlockStates;
    public Dictionary<TankRider.Type, int> UnlockedRiders;
    /// <summary>
    /// Intel not spent yet.
    /// </summary>
    public int Intel;
    public bool PermanentBoostMode;
    public DateTime LastRewardedAdTime;
    public SocialStatus SocialStatus;

    public int CurrentLevelCheckpointIndex
    {
        get { return CheckpointIndex[LevelManager.CurrentLevel]; }
        set { CheckpointIndex[LevelManager.CurrentLevel] = value; }
    }

    /// <summary>
    /// What is saved; a new player starts with its defaults, and a save that lacks a value keeps
    /// the default of it.
    /// </summary>
    class SaveData
    {
        public Dictionary<Level, int> CheckpointIndex = Enum.GetValues<Level>().ToDictionary(l => l, l => 0);
        public Dictionary<Level, int> TopDistance = Enum.GetValues<Level>().ToDictionary(l => l, l => 0);
        public Dictionary<Level, UnlockState> LevelUnlockStates = Enum.GetValues<Level>().ToDictionary(l => l, l => l == Level.Tundra ? UnlockState.Unlocked : UnlockState.Locked);
        public Dictionary<TankRider.Type, int> UnlockedRiders = Enum.GetValues<TankRider.Type>().ToDictionary(t => t, t => t == default(TankRider.Type) ? 1 : 0);
        public int Intel;
        public DateTime LastRewardedAdTime;
        public Statistics TotalStatistics = new Statistics();
        public FlagMask<Achievements.AchievementType> CompletedAchievements = new FlagMask<Achievements.AchievementType>();
        public TankRider.Type TankRiderType;
    }

    static readonly JsonSerializerOptions json = new JsonSerializerOptions
    {
        IncludeFields = true,
        PreferredObjectCreationHandling = JsonObjectCreationHandling.Populate,
        Converters = { new JsonStringEnumConverter() },
    };

    public override void Awake()
    {
        base.Awake();
        if (Instance != this) return;

        var data = JsonSerializer.Deserialize<SaveData>(PlayerPrefs.GetString("PlayerData", "{}"), json);
        CheckpointIndex = data.CheckpointIndex;
        TopDistance = data.TopDistance;
        LevelUnlockStates = data.LevelUnlockStates;
        UnlockedRiders = data.UnlockedRiders;
        Intel = data.Intel;
        LastRewardedAdTime = data.LastRewardedAdTime;
        TotalStatistics = data.TotalStatistics;
        CompletedAchievements = data.CompletedAchievements;
        TankRiderType = data.TankRiderType;
    }

    void Update()
    {
        // The run's distances follow the tank while the run goes on, and the level's top distance
        // rises with them.
        var game = GameManager.Instance;
        if (game.state != GameManager.GameState.GAME || !game.Player) return;

        float x = game.Player.transform.position.x;
        currentTraveledDistance = (int)(x - startDistance);
        currentDistance = (int)(x - startDistance + startCheckpointPosition - 2);

        if (currentDistance > TopDistance[LevelManager.CurrentLevel])
        {
            TopDistance[LevelManager.CurrentLevel] = currentDistance;
        }
    }

    public void SaveAllData()
    {
        var data = new SaveData
        {
            CheckpointIndex = CheckpointIndex, TopDistance = TopDistance, LevelUnlockStates = LevelUnlockStates, UnlockedRiders = UnlockedRiders,
            Intel = Intel, LastRewardedAdTime = LastRewardedAdTime, TotalStatistics = TotalStatistics,
            CompletedAchievements = CompletedAchievements, TankRiderType = TankRiderType,
        };
        PlayerPrefs.SetString("PlayerData", JsonSerializer.Serialize(data, json));
    }

    /// <summary>
    /// Adds to this run's intel, the lifetime total and the unspent intel, and sends an intel
    /// particle from the given position.
    /// </summary>
    public void AddIntel(int amount, Vector3 position)
    {
        intelCollected += amount;
        TotalStatistics.intelCollected += amount;
        Intel += amount;
        Instantiate(PersistentSingleton<ResourcesManager>.Instance.IntelParticle, position, Quaternion.identity, null);
    }
}
