/*
 * Holds the log folder name and the shared Console, which INIT creates to start capturing Unity
 * logs; Now stamps times to ten-thousandths of a second.
 */
using System;

namespace Vision.Reporter
{

    public static class VisionReporterUtility
    {
        public const string LogRoot = "Runtime Log";

        public static Console Console;
        
        public static void INIT()
        {
            Console = new Console();
        }

        internal static string Now()
        {
            return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss:ffff");
        }
    }
}
