/*
 * Appends every message of any type to a per-session file under the log root, named from the
 * construction time with colons swapped for dashes.
 */
using System.IO;
using System.Threading;
using UnityEngine;

namespace Vision.Reporter
{
    /// <summary>
    /// 文件记录器.
    /// 将所有消息保存在Runtime Log目录中。 
    /// </summary>
    internal class FileLogerSample : ILogger
    {
        string fileName;
        public FileLogerSample()
        {
            // LogRoot is a relative path, so the folder is resolved against the current working
            // directory.
            if (!Directory.Exists(VisionReporterUtility.LogRoot))
            {
                Directory.CreateDirectory(VisionReporterUtility.LogRoot);
                Thread.Sleep(100);
            }

            fileName = VisionReporterUtility.LogRoot + "/lwlog_" + VisionReporterUtility.Now().Replace(':', '-') + ".log";
        }

        public void AppendLog(LogType type, string message, string stackTrace)
        {
            // Each call opens, appends to and closes the file, so nothing stays buffered between
            // messages.
            File.AppendAllText(fileName, GetFormatLog(type, message, stackTrace));
        }

        internal string GetFormatLog(LogType type, string message, string stackTrace)
        {
            //只保留message的记录 
            return string.Format("\n{0}\t{1}:\t{2}", type, VisionReporterUtility.Now(), message);
        }
    }
}
