public class MenuScreen : UIScreen
{
}
