using UnityEngine;

/// <summary>
/// One instance per scene, reachable through Instance; a scene load brings a new one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    public static T Instance { get; private set; }

    public virtual void Awake()
    {
        Instance = (T)this;
    }
}
