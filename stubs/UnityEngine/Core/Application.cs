// Stand-in for Unity's engine (UnityEngine): Application. Its folders lie under the folder named by the
// environment variable VISION_DATA_DIR (by default "VisionData" in the system's temp folder), so a run or a
// test can use a folder of its own; Quit raises quitting (the start program ends its loop on it).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event Action quitting;

        static bool s_InLog;

        public static string productName => "Vision";

        // the folder all the others lie in, made when first asked for
        internal static string Root
        {
            get
            {
                var dir = Environment.GetEnvironmentVariable("VISION_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Path.GetTempPath(), "VisionData");
                return Folder(Path.GetFullPath(dir));
            }
        }

        static string Folder(string path)
        {
            Directory.CreateDirectory(path);
            return path.Replace('\\', '/');
        }

        public static string dataPath => Folder(Path.Combine(Root, "Data"));

        public static string persistentDataPath => Folder(Path.Combine(Root, "Persistent"));

        public static void Quit() => quitting?.Invoke();

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            // a handler that logs doesn't hear itself again
            if (s_InLog) return;
            s_InLog = true;
            try
            {
                logMessageReceived?.Invoke(condition, stackTrace, type);
            }
            finally
            {
                s_InLog = false;
            }
        }
    }
}
