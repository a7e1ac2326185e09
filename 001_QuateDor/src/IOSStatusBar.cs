/// <summary>
/// Static status-bar style setter whose body is empty, so a call has no effect.
/// </summary>
public class IOSStatusBar{

    public static void SetStatusBarStyle(int type)
    {

    }

}
