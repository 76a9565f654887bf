// Stand-in for Unity Analytics: a custom event is printed.
using System;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName)
        {
            Console.WriteLine("analytics: " + customEventName);
        }
    }
}
