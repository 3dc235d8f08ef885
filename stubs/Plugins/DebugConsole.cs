// Stand-in for the on-screen debug console plug-in: nothing is shown here, so there is nothing to clear.
public static class DebugConsole
{
    public static void Clear() { }
}
