// Stand-in for the ad network: an ad plays at once and ends as NextMode says (None: no ad to show).
using System;

public static class AdNetwork
{
    public enum Mode
    {
        Finish,
        Skip,
        None
    }

    public static Mode NextMode = Mode.Finish;

    public static bool HasAd()
    {
        return NextMode != Mode.None;
    }

    public static Mode Show(string format, string placement)
    {
        Console.WriteLine("[ad] " + format + " " + placement + ": " + NextMode.ToString().ToLowerInvariant());
        return NextMode;
    }

    public static void ShowBanner(bool show)
    {
        Console.WriteLine("[ad] banner " + (show ? "on" : "off"));
    }
}
