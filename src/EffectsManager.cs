/*
 * Holds the checkpoint effect prefab, reachable through Instance once Awake has run.
 */
using UnityEngine;

public class EffectsManager : MonoBehaviour
{
    public static EffectsManager Instance;

    public GameObject CheckpointActivateFx;

    void Awake()
    {
        Instance = this;
    }
}
