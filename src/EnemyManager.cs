/// <summary>
/// The enemies themselves are not among these scripts; the manager keeps where a run's enemies
/// start, counted from the run's distance.
/// </summary>
public static class EnemyManager
{
    public enum EnemyType { NONE, TANK, HELI, HELI_BULDOGER, MOVING_HELI, MINER_HELI }

    public static int StartDistance { get; private set; }

    public static void StartGeneratingEnemies(int distanceAhead)
    {
        StartDistance = PlayerData.currentDistance + distanceAhead;
    }
}
