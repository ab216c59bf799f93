using UnityEngine;

/// <summary>
/// There is no sound device here: what would play is logged.
/// </summary>
public static class AudioManager
{
    public static void PlayJingle(string name)
    {
        Debug.Log("Jingle: " + name);
    }

    public static void PlaySound(string name)
    {
        Debug.Log("Sound: " + name);
    }

    public static void StopAllLoopingSounds()
    {
        Debug.Log("Looping sounds stopped");
    }
}
