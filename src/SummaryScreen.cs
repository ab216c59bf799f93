/// <summary>
/// Behaves exactly as UIScreen, taking all of its members unchanged.
/// </summary>
public class SummaryScreen : UIScreen
{
}
