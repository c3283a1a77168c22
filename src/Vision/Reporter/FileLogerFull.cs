/*
 * Writes error-level Unity messages with their stack traces to a per-session file under the log
 * root. The file is named from the construction time, with colons replaced by dashes so the name
 * is valid on file systems that forbid colons.
 */
using System;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Vision.Reporter
{
    /// <summary>
    /// 错误日志记录器,用以记录Unity线程的错误与异常输出
    /// </summary>
    internal class FileLogerFull : ILogger
    {
        string fileName;
        public FileLogerFull()
        {
            if (!Directory.Exists(VisionReporterUtility.LogRoot))
            {
                Directory.CreateDirectory(VisionReporterUtility.LogRoot);
                Thread.Sleep(100);
            }

            fileName = VisionReporterUtility.LogRoot + "/err_" + VisionReporterUtility.Now().Replace(':', '-') + ".log";
        }

        public void AppendLog(LogType type, string message, string stackTrace)
        {
            // Warnings and plain logs are skipped, so only errors, asserts and exceptions reach
            // the file.
            if (type == LogType.Warning)
                return;

            if (type == LogType.Log)
                return;

            File.AppendAllText(fileName, GetFormatLog(type, message, stackTrace));
        }

        internal string GetFormatLog(LogType type, string message, string stackTrace)
        {
            return string.Format("\n{0}\t{1}:\t{2}\n{3}", type, VisionReporterUtility.Now(), message, stackTrace);
        }
    }
}
