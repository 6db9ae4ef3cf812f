// Stand-in for the phone's haptic motor: prints each pulse.
using System;

public static class HapticDevice
{
    public static bool IsSupported = true;

    public static void Pulse(string kind)
    {
        Console.WriteLine("[haptic] " + kind);
    }
}
