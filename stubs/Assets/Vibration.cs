// Stand-in for the Vibration plug-in (the device): prints "vibrate".
using System;

public static class Vibration
{
    public static void Vibrate() { Console.WriteLine("vibrate"); }
    public static void Vibrate(long milliseconds) { Console.WriteLine("vibrate"); }
}
