using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A short message over the game, hidden again after a few seconds.
/// </summary>
public class BackgroundPopupScreen : UIScreen
{
    public Text text;
    public float duration = 3f;

    float hideTime;

    public void ShowText(string message)
    {
        text.text = message;
        hideTime = Time.time + duration;
        Show();
    }

    void Update()
    {
        if (Time.time >= hideTime)
        {
            Hide();
        }
    }
}
