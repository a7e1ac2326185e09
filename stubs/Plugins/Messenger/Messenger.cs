// Stand-in for the Messenger event hub: nothing in the app registers a listener, so Cleanup has no table to clear.
public static class Messenger
{
    public static void Cleanup()
    {
    }
}
