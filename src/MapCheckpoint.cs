using UnityEngine;

/// <summary>
/// A checkpoint on the map panel; one of its three state objects shows.
/// </summary>
public class MapCheckpoint : MonoBehaviour
{
    public enum CheckpointState { Locked, Current, Unlocked }

    public int CheckpointIndex;
    public CheckpointData checkpointData;
    public GameObject lockedState, currentState, unlockedState;

    public void SetState(CheckpointState state)
    {
        lockedState.SetActive(state == CheckpointState.Locked);
        currentState.SetActive(state == CheckpointState.Current);
        unlockedState.SetActive(state == CheckpointState.Unlocked);
    }
}
