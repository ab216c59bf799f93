/// <summary>
/// Adds nothing to UIScreen: Show, Hide, Kill and Back act as they do there.
/// </summary>
public class PauseScreen : UIScreen
{
}
