using System.Collections.Generic;
using System.Linq;

/// <summary>
/// The levels' data, from the Checkpoints sheet (rows: level, index, distance, intel reward).
/// </summary>
public class GameDataManager : PersistentSingleton<GameDataManager>
{
    public Dictionary<Level, LevelData> Levels;

    public override void Awake()
    {
        base.Awake();
        Levels = SheetManager.Dictionaries["Checkpoints"].Values
            .GroupBy(row => System.Enum.Parse<Level>(row[0]))
            .ToDictionary(level => level.Key, level => new LevelData
            {
                Checkpoints = level.Select(row => new CheckpointData { Index = int.Parse(row[1]), Distance = int.Parse(row[2]), IntelReward = int.Parse(row[3]) })
                    .OrderBy(c => c.Index).ToList()
            });
    }
}
