using UnityEngine;

/// <summary>
/// The ground the tank drives on, on the GROUND layer. It marks the moment a run beats the record.
/// </summary>
public class GroundGenerator : MonoBehaviour
{
    bool recordToBeat;

    /// <summary>
    /// Called at a run's start when the level has a record: the run is watched for passing it.
    /// </summary>
    public void CheckRecord()
    {
        recordToBeat = true;
    }

    void Update()
    {
        if (recordToBeat && PlayerData.currentDistance > PlayerData.previousBestDistance)
        {
            recordToBeat = false;
            AudioManager.PlayJingle("new_record");
        }
    }
}
