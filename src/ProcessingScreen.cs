/// <summary>
/// A sub-screen by default, with no behaviour beyond what UIScreen gives.
/// </summary>
public class ProcessingScreen : UIScreen
{
}
