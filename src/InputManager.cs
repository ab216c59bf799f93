/// <summary>
/// While locked, the player's controls are ignored.
/// </summary>
public static class InputManager
{
    public static bool Locked { get; private set; }

    public static void Lock()
    {
        Locked = true;
    }

    public static void Unlock()
    {
        Locked = false;
    }
}
