// Stand-in for the device's share sheet (the game's IntentShare plugin), which can't be had here:
// the shared text is printed.
using System;

namespace MineTo
{
    public static class IntentShare
    {
        public static void Share(string text)
        {
            Console.WriteLine("Share: " + text);
        }
    }
}
