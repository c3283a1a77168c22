/*
 * Static helpers that send messages to Unity's Debug console. LogEditor chooses Debug.Log, a
 * warning, an error or an exception from a TalbevikDebugLogType level, and its overloads that take
 * a color pass only the value and level on. NotImplementedException logs a short red-tagged call
 * chain as one error entry.
 */
using System;
using System.Diagnostics;
using System.Reflection;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class TalbevikDebug
{
    /// <summary>
    /// Caps how many stack frames NotImplementedException uses; with 5, at most four callers are
    /// printed.
    /// </summary>
    internal static int maxLevel = 5;
    public static void NotImplementedException()
    {
        StackTrace ss = new StackTrace();
        int frameCount = ss.FrameCount;
        if (frameCount > 0)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            if (frameCount > maxLevel)
            {
                frameCount = maxLevel;
            }
            sb.Append(" --<color=red> NotImplementedException</color>");
            StackFrame frm = ss.GetFrame(1);
            // Frame 0 is this method, so the loop stops at frame 1, the direct caller. With
            // maxLevel 5 and a deep stack it prints frames 4, 3, 2, 1, outermost first.
            for (int i = frameCount - 1; i > 0; i--)
            {
                MethodBase methodInfo = ss.GetFrame(i).GetMethod();
                sb.Append("\n   ->");
                sb.Append(methodInfo?.ReflectedType?.Name + "." + methodInfo.Name + "()");
            }
            sb.Append("\n");
            UnityEngine.Debug.LogError(sb.ToString());
        }
    }

    internal static void LogObsoleteMsg(string v)
    {
    }

    public static void NotImplementedMsg(string msg)
    {
    }

    public static void LogError(object v)
    {
        Debug.LogError(v);
    }

    public static void LogException(Exception e)
    {
        Exception(e);
    }

    public static void Exception(Exception e)
    {
        Debug.LogException(e);
    }

    /// <summary>
    /// Forwards only v and type to the overload that takes no color.
    /// </summary>
    public static void LogEditor(object v, string color, TalbevikDebugLogType type = TalbevikDebugLogType.Normal_5)
    {
        LogEditor(v,type);
    }

    public static void LogEditor(object v, Color color,TalbevikDebugLogType type = TalbevikDebugLogType.Normal_5)
    {
        LogEditor(v, type);
    }

    public static void LogEditor(object v, TalbevikDebugLogType type = TalbevikDebugLogType.Normal_5)
    {
        // The Normal levels log as plain messages, the Warming levels as warnings and the Error
        // levels as errors; Exception wraps the text of v in a new Exception, and any other value
        // logs nothing.
        switch (type)
        {
            case TalbevikDebugLogType.Normal_1:
            case TalbevikDebugLogType.Normal_2:
            case TalbevikDebugLogType.Normal_3:
            case TalbevikDebugLogType.Normal_4:
                Debug.Log(v);
                break;
            case TalbevikDebugLogType.Normal_5:
            case TalbevikDebugLogType.Normal_6:
            case TalbevikDebugLogType.Normal_7:
            case TalbevikDebugLogType.Normal_8:
                Debug.Log(v);
                break;
            case TalbevikDebugLogType.Warming_1:
                LogWarning(v);
                break;

            case TalbevikDebugLogType.Warming_2:
            case TalbevikDebugLogType.Warming_3:
                LogWarning(v);
                break;

            case TalbevikDebugLogType.Error_1:
                LogError(v);
                break;

            case TalbevikDebugLogType.Error_2:
            case TalbevikDebugLogType.Error_3:
            case TalbevikDebugLogType.Error_4:
                LogError(v);
                break;

            case TalbevikDebugLogType.Exception:
                // A null v makes ToString throw here.
                LogException(new Exception(v.ToString()));
                break;
            default:return;
        }
    }

    public static void LogWarning(object v)
    {
        Debug.LogWarning(v);
    }

    /// <summary>
    /// The message is logged as an error first, then the exception with its stack trace.
    /// </summary>
    internal static void HandleException(string msg, Exception e)
    {
        LogError(msg);
        Exception(e);
    }
}
