/// <summary>
/// A screen that adds no members of its own to UIScreen.
/// </summary>
public class HUDScreen : UIScreen
{
}
