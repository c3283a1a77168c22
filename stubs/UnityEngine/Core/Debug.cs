// Stand-in for Unity's engine (UnityEngine): Debug, writing to the console (errors to standard error) and
// raising Application.logMessageReceived as Unity does.
using System;

namespace UnityEngine
{
    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        /// <summary>
        /// Unity also has forms of these that take an Object context after the message; this stub
        /// has only the message forms.
        /// </summary>
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogErrorFormat(string format, params object[] args) => Write(LogType.Error, string.Format(format, args));

        public static void LogException(Exception exception)
        {
            if (exception == null) return;
            Write(LogType.Exception, exception.GetType().FullName + ": " + exception.Message, exception.StackTrace);
        }

        // lines are drawn in Unity's scene view only; a player draws nothing
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static void Write(LogType type, object message, string stackTrace = null)
        {
            string text = message is Object o && !Object.IsAlive(o) ? "null" : message?.ToString() ?? "Null";
            string line = type == LogType.Log ? text : $"{type}: {text}";
            if (type == LogType.Log || type == LogType.Warning) Console.Out.WriteLine(line);
            else Console.Error.WriteLine(stackTrace == null ? line : line + Environment.NewLine + stackTrace);
            Application.RaiseLog(text, stackTrace ?? "", type);
        }
    }
}
