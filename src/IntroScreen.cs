/// <summary>
/// Adds nothing to UIScreen, and Commands checks its visibility before starting play.
/// </summary>
public class IntroScreen : UIScreen
{
}
