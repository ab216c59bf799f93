using System.Collections.Generic;

/// <summary>
/// The power-ups that the tank holds in this run, with their level.
/// </summary>
public class PowerUpsManager : Singleton<PowerUpsManager>
{
    public Dictionary<PowerUpData.PowerUpType, int> Active = new Dictionary<PowerUpData.PowerUpType, int>();

    /// <summary>
    /// A run starts holding none.
    /// </summary>
    public static void StartGeneratingPowerUps()
    {
        Instance.Active.Clear();
    }

    public void ApplyPowerUp(PowerUpData.PowerUpType type, int level, bool fromBooster)
    {
        Active[type] = level;
    }
}
