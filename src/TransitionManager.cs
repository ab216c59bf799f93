/*
 * Fades a black overlay from opaque to clear, timed by unscaled time so that a zero time scale
 * does not stall it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the screen in from black through a full-screen image.
/// </summary>
public class TransitionManager : PersistentSingleton<TransitionManager>
{
    public Image fade;

    public void FadeIn(float duration)
    {
        StartCoroutine(Fade(duration));
    }

    IEnumerator Fade(float duration)
    {
        float end = Time.unscaledTime + duration;
        while (Time.unscaledTime < end)
        {
            // Alpha falls linearly: with duration 2 and 0.5 s left it is 0.25.
            fade.color = new Color(0, 0, 0, (end - Time.unscaledTime) / duration);
            yield return null;
        }
        fade.color = new Color(0, 0, 0, 0);
    }
}
