using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SimplifiedMapPanel : MonoBehaviour
{
	List<MapCheckpoint> mapCheckpoints;
	List<MapRoad> mapRoads;

	public void Refresh (Level level)
	{
		// Assumes PlayerData has entries for this level in both dictionaries.
		SetProgress(level, PersistentSingleton<PlayerData>.Instance.CheckpointIndex[level], PersistentSingleton<PlayerData>.Instance.TopDistance[level]);
	}

	private void OnEnable()
	{
		Refresh(LevelManager.CurrentLevel);
	}

	void SetProgress(Level level, int checkpointIndex, int distance)
	{
		// Sanitize our road list and checkpoint list 
		mapCheckpoints = new List<MapCheckpoint>(GetComponentsInChildren<MapCheckpoint>().OrderBy(s => s.CheckpointIndex));
		mapRoads = new List<MapRoad>(GetComponentsInChildren<MapRoad>().OrderBy(s => s.CheckpointIndex));

		// Get the checkpoint data
		List<CheckpointData> checkpointData = PersistentSingleton<GameDataManager>.Instance.Levels[level].Checkpoints;

		// Get active/inactive checkpoints ready 
		foreach (var c in mapCheckpoints)
		{
			// Make sure it exists (if not, fail silently)
			if (c.CheckpointIndex < checkpointData.Count)
			{
				// Set the value, and visuals, first
				c.checkpointData = checkpointData[c.CheckpointIndex];

				// Have we passed it?
				if (c.CheckpointIndex < checkpointIndex)
				{
					c.SetState(MapCheckpoint.CheckpointState.Unlocked);
				}

				// Are we on it?
				else if (c.CheckpointIndex == checkpointIndex)
				{
					c.SetState(MapCheckpoint.CheckpointState.Current);
				}

				// Otherwise, it's still ahead
				else
				{
					c.SetState(MapCheckpoint.CheckpointState.Locked);
				}
			}
		}

		// Get road progress ready 
		foreach (var r in mapRoads)
		{
			// Are we completed?
			if (r.CheckpointIndex < checkpointIndex)
			{
				r.SetProgress(1f);
			}

			// Are we in progress?
			else if (r.CheckpointIndex == checkpointIndex)
			{
				// Make sure we have the next saved
				if (r.CheckpointIndex + 1 < checkpointData.Count)
				{
					// Example: checkpoints at 100 and 300 with a top distance of 200 give 0.5. The
					// value is not clamped, and equal distances divide by zero.
					int from = checkpointData[r.CheckpointIndex].Distance;
					int to = checkpointData[r.CheckpointIndex + 1].Distance;
					int inbetween = distance;

					r.SetProgress((inbetween - from) / (float)(to - from));
				}
			}

			// We're done or in-active, either way 
			else
			{
				r.SetProgress(0f);
			}
		}
	}
}
