using System.Collections.Generic;

public static class LevelManager
{
    public static Level CurrentLevel;

    /// <summary>
    /// The current level's checkpoints, in order; the last one is the finish line.
    /// </summary>
    public static List<CheckpointData> Checkpoints
    {
        get { return PersistentSingleton<GameDataManager>.Instance.Levels[CurrentLevel].Checkpoints; }
    }
}
