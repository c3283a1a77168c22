// Stand-in for Unity's engine (UnityEngine): Application. Its folders lie under the folder named by the
// environment variable VISION_DATA_DIR (by default "VisionData" in the system's temp folder), so a run or a
// test can use a folder of its own; Quit raises quitting (the start program ends its loop on it) and OpenURL
// opens nothing, it only records the address.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event Action quitting;

        // the addresses OpenURL was asked to open, oldest first
        public static readonly List<string> openedURLs = new List<string>();

        static bool s_InLog;

        public static string productName { get; set; } = "Vision";

        public static bool isPlaying => true;

        public static RuntimePlatform platform => Environment.OSVersion.Platform == PlatformID.Win32NT
            ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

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

        public static string streamingAssetsPath => Folder(Path.Combine(Root, "Data", "StreamingAssets"));

        public static string persistentDataPath => Folder(Path.Combine(Root, "Persistent"));

        public static string temporaryCachePath => Folder(Path.Combine(Root, "Temp"));

        public static void OpenURL(string url) => openedURLs.Add(url);

        public static void Quit() => EngineLoop.Quit();

        internal static void RaiseQuitting() => quitting?.Invoke();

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
