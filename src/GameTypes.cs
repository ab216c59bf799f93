using System.Collections.Generic;

// Plain data and enums shared by the game's scripts.

/// <summary>
/// Its order is the order of the level tabs on the scores screen.
/// </summary>
public enum Level { Tundra, Swamp, Industrial }

public enum UnlockState { Locked, Unlocked, RecentlyUnlocked }

public enum LeaderboardCollection { Public, Social }

public enum SocialStatus { LoggedOut, LoggedIn }

public enum AnalyticsEventType { GameStart, GameEnd, FirstGameEnd, CheckpointReached }

public enum AdType { Restart }

public class CheckpointData
{
    public int Index;
    public int Distance;
    public int IntelReward;
}

public class LevelData
{
    public List<CheckpointData> Checkpoints;
}

public class PowerUpData
{
    public enum PowerUpType { SHIELD, MAGNET, DOUBLE_GUN, LASER }

    public int UnlockedLevel = 1;
}

public class TankRider
{
    public enum Type { Commander, Sniper, Robot }
}

public class TankRiderData
{
    public string Name;
    public string Description;
    public string IconName;
    public string PreviewIconName;
    public int PriceCoins;
    public bool Disabled;
}

public class StreakManager
{
    /// <summary>
    /// Named as the Achievements types that count streaks, so an achievement finds its streak by name.
    /// </summary>
    public enum StreakType
    {
        Double, Triple, Multi, Ultra, Monster, MrTruck, Hoop, Dunk, ItalianPlumber, Slasher, AngryBird,
        Rampage, Synchro, HatTrick, ClintEastwood, Hadouken, Spotlight, Strike, Farmed, Mirror, Smash, OneJump
    }
}
