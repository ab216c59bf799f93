/*
 * Spawns checkpoint and finish-line objects on the ground ahead of the player in story mode.
 * Initialize, called from GameManager.StartGame, builds a queue of checkpoints from the saved
 * checkpoint index onward and places the one the player resumes at. Each frame Update looks for
 * the first queued checkpoint 15 to 30 units ahead and tries to place it by raycasting down onto
 * the GROUND layer, removing it from the queue only on success.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class InteractablesManager : Singleton<InteractablesManager>
{    
    private List<CheckpointData> checkpointQueue;

    public override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    /// Built only once per instance; Skip drops checkpoints already passed, so a saved index of 3
    /// starts the queue at the fourth checkpoint.
    /// </summary>
    void CreateCheckpointQueue()
    {
        if (checkpointQueue == null)
        {
            checkpointQueue = LevelManager.Checkpoints.Skip(PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex).ToList();
        }
    }

    void Update()
    {
        // Relies on Initialize having built the queue; StartGame calls it before setting state to
        // GAME.
        if (GameManager.Instance.Mode != GameManager.GameMode.STORY || GameManager.Instance.state != GameManager.GameState.GAME) return;

        for (int i = 0; i < checkpointQueue.Count; i++)
        {
            // With currentDistance 100, only a Distance from 115 up to but not including 130
            // qualifies. The break limits each frame to one attempt, a failed spawn stays queued
            // for the next frame, and the last queued checkpoint becomes the finish line.
            if (checkpointQueue[i].Distance >= PlayerData.currentDistance + 15 && checkpointQueue[i].Distance < PlayerData.currentDistance + 30)
            {
                if (SpawnCheckpoint(checkpointQueue[i], i == checkpointQueue.Count - 1 )) {
                    checkpointQueue.Remove(checkpointQueue[i]);
                }
                break;
            }
        }
    }    

    public static void Initialize()
    {
        Singleton<InteractablesManager>.Instance.CreateCheckpointQueue();
        Singleton<InteractablesManager>.Instance.SpawnFirstCheckpoint();
    }

    public void SpawnFirstCheckpoint()
    {
        // At index 0 nothing is placed here.
        if (PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex > 0)
        {
            for (int i = 0; i < checkpointQueue.Count; i++ )
            {
                if (checkpointQueue[i].Index == PersistentSingleton<PlayerData>.Instance.CurrentLevelCheckpointIndex)
                {
                    SpawnCheckpoint(checkpointQueue[i], false);
                    checkpointQueue.Remove(checkpointQueue[i]);
                    break;
                }
            }

        }
    }


    private bool GetPointOnGround(float distance, out Vector2 position, out float angle)
    {
        // The ray starts 50 units above the camera and reaches 100 down, so ground more than 50
        // units below the camera is not found.
        Vector3 position3D = new Vector3(distance + PlayerData.startDistance, CameraScript.Instance.transform.position.y + 50);
        RaycastHit2D hit = Physics2D.Raycast(position3D, -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND"));
        position = hit.point;
        angle = Utils.AngleBetween(Vector2.up, hit.normal);
        bool firstHit = hit.collider;

        // Both rays, the second half a unit further on, must hit the ground; the position and
        // angle come from the first ray.
        position3D = new Vector3(distance + PlayerData.startDistance + 0.5f, CameraScript.Instance.transform.position.y + 50);
        hit = Physics2D.Raycast(position3D, -Vector2.up, 100, 1 << LayerMask.NameToLayer("GROUND"));
        bool success = firstHit && hit.collider;

        return success;
    }

    private bool SpawnCheckpoint(CheckpointData checkpointData, bool finishLine)
    {
        Vector2 position;
        float angle = 0;
        bool success = false;

        // Distances are made relative to the run's start: a checkpoint at 300 with a start
        // position of 276 is placed 26 units past startDistance, including the 2-unit offset.
        if (GetPointOnGround(checkpointData.Distance - PlayerData.startCheckpointPosition + 2, out position, out angle))
        {
            Checkpoint checkpoint;
            if (finishLine)
            {
                checkpoint = Instantiate(PersistentSingleton<ResourcesManager>.Instance.FinishLine);
            }
            else
            {
                // Only regular checkpoints are tilted to the ground angle; the finish line keeps
                // its prefab rotation.
                checkpoint = Instantiate(PersistentSingleton<ResourcesManager>.Instance.Checkpoint);
                checkpoint.SetAngle(angle);
            }

            checkpoint.transform.position = position;
            checkpoint.SetData(checkpointData);
            success = true;
        }
        else
        {
            Debug.LogError("InteractablesManager: Couldn't spawn an object! The spawn position is probably too far from the camera");
        }

        return success;
    }
}
