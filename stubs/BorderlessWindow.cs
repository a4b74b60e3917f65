// Stand-in for the Win32 window-border helper that SplashScreen calls: there is no native window
// here, so it only keeps whether the window is framed, for the player's `show` to print.
public static class BorderlessWindow
{
    public static bool framed = true;

    public static void SetFramedWindow() { framed = true; }

    public static void SetFramelessWindow() { framed = false; }
}
