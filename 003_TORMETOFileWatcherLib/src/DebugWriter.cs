/*
 * Gates Debug.WriteLine output behind a static Enabled switch so that messages are written only
 * while it is set.
 */
using System.Diagnostics;

namespace TORMETO.FileWatcherLib
{
    public static class DebugWriter
    {
        public static bool Enabled { get; set; }

        public static void WriteLine(string message)
        {
            if (!Enabled)
                return;
            Debug.WriteLine(message);
        }
    }
}
