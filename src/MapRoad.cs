using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The road on the map panel from checkpoint CheckpointIndex to the next, filled as far as the
/// player has come.
/// </summary>
public class MapRoad : MonoBehaviour
{
    public int CheckpointIndex;
    public Image fill;

    public void SetProgress(float progress)
    {
        fill.fillAmount = progress;
    }
}
