/// <summary>
/// Inherits UIScreen whole and declares no member of its own.
/// </summary>
public class TutorialScreen : UIScreen
{
}
