// Stand-in for AndroidStatusBar: keeps the status bar state and dim flag the app sets; there is no phone window to apply them to.
public static class AndroidStatusBar
{
    public enum States { Unknown, Visible, VisibleOverContent, TranslucentOverContent, Hidden }

    public static States statusBarState { get; set; } = States.Visible;

    public static bool dimmed { get; set; }
}
