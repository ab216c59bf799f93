using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Lifetime statistics, saved with PlayerData.
/// </summary>
public class Statistics
{
    public static Statistics Instance { get { return PlayerData.TotalStatistics; } }

    public int intelCollected;
    public int gamesPlayed;
    public float timePlayed;
    public int bulletsFired;
    public int distanceTraveled;
    public int killedEnemies;
    public Dictionary<EnemyManager.EnemyType, int> killedEnemiesTypes = Enum.GetValues<EnemyManager.EnemyType>().ToDictionary(t => t, t => 0);
    public int jumpsOnEnemies;
    public int gunbladeKills;
    public Dictionary<StreakManager.StreakType, int> streaks = Enum.GetValues<StreakManager.StreakType>().ToDictionary(t => t, t => 0);
    /// <summary>
    /// The enemy type that destroyed the tank last.
    /// </summary>
    public EnemyManager.EnemyType nemesis;
}
