/*
 * Hooks Unity's logMessageReceived when constructed and writes each message to both a summary
 * logger and an error-only file logger, skipping listed noise messages. While the app state is
 * still Nil, messages are also passed on to Global.Log.
 */
using UnityEngine;

namespace Vision.Reporter
{
    public class Console
    {
        ILogger SampleLog = new FileLogerSample();

        ILogger FullLog = new FileLogerFull();

        /// <summary>
        /// This is set only during the forward call, which stops the re-entrant pass from
        /// forwarding again.
        /// </summary>
        bool forwarding;

        internal void Application_logMessageReceived(string condition, string stackTrace, LogType type)
        {
            // Matching messages are dropped before both logging and forwarding.
            if (condition.Contains("Screen position out of view frustum"))
                return;


            if (!condition.Contains("注册字体")
                && !condition.Contains("donsent support glow effect"))
            {
                SampleLog.AppendLog(type, condition, stackTrace);

                FullLog.AppendLog(type, condition, stackTrace);
            }

            // Before loading finishes, messages are also forwarded to Global.Log, which writes
            // through this console again; that second pass is not forwarded.
            if (VisionApp.AppState == ApplicationState.Nil && !forwarding)
            {
                forwarding = true;
                Global.Log.Normal(condition);
                forwarding = false;
            }
        }

        public Console()
        {
            Application.logMessageReceived += Application_logMessageReceived;
        }
    }
}
