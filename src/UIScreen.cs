using UnityEngine;

/// <summary>
/// A screen of the UI. Show and Hide push it on and pop it off the ScreenManager's stack, which
/// keeps HUD screens off it.
/// </summary>
public class UIScreen : MonoBehaviour
{
    public enum Type { HUD, SubScreen }

    public Type ScreenType = Type.SubScreen;

    public bool ignoreBackButton;

    public bool IsVisible { get { return gameObject.activeSelf; } }

    public virtual void Show()
    {
        gameObject.SetActive(true);
        ScreenManager.PushScreen(this);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
        ScreenManager.PopScreen(this);
    }

    /// <summary>
    /// Hides the screen without touching the stack.
    /// </summary>
    public void Kill()
    {
        gameObject.SetActive(false);
    }

    public virtual void Back()
    {
        Hide();
    }
}
