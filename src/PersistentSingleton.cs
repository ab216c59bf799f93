using UnityEngine;

/// <summary>
/// One instance for the whole game: the first one is kept across scene loads, and the copies that
/// later scenes bring destroy themselves.
/// </summary>
public class PersistentSingleton<T> : MonoBehaviour where T : PersistentSingleton<T>
{
    public static T Instance { get; private set; }

    public virtual void Awake()
    {
        if (Instance == null)
        {
            Instance = (T)this;
            DontDestroyOnLoad(gameObject);
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
}
