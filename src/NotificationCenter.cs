/*
 * Routes notices to the Unity console: every member except LogFormat hands its Debug call to
 * CoroutineHelper.PushJob as a delegate instead of logging at once, and the waiting panel members
 * only log.
 */
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.UI;

public class NotificationCenter
{
    internal static void ShowWaittingPanel(string title, string message, int style)
    {
        CoroutineHelper.PushJob(() =>
        {
            Debug.LogFormat("{0},{1}", message, title);
        });
    }

    internal static void ClearWaittingPanel()
    {
        CoroutineHelper.PushJob(() =>
        {
            Debug.Log("Clear notification");
        });
    }

    internal static void Log(string v)
    {
        CoroutineHelper.PushJob(() =>
        {
            Debug.Log(v);
        });
    }

    /// <summary>
    /// Logs immediately, without PushJob.
    /// </summary>
    internal static void LogFormat(string v, params object[] context)
    {
        Debug.LogFormat(v, context);
    }

    internal static void LogError(object v)
    {
        CoroutineHelper.PushJob(() =>
        {
            Debug.LogError(v);
        });
    }
}
