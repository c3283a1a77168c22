/*
 * Picks a time unit from the span end minus start: Hour above 3600, minute above 60, otherwise
 * Second. Redraw stores the result.
 */
using UnityEngine;
using UnityEngine.UI;

public class TimeLineStepDrawer : MonoBehaviour
{
    public enum TimeStepType
    {
        /// <summary>
        /// 秒
        /// </summary>
        Second,
        /// <summary>
        /// 分钟
        /// </summary>
        minute,
        /// <summary>
        /// 小时
        /// </summary>
        Hour,
    }
    public int start;
    public int end;
    TimeStepType stepType;
    public Text txt;

    public void Redraw()
    {
        stepType= GetStepType();
    }

    TimeStepType GetStepType()
    {
        // The comparisons are strict, so a span of exactly 3600 gives minute.
        if (end - start > 3600)
            return TimeStepType.Hour;
        if (end - start > 60)
            return TimeStepType.minute;
        return TimeStepType.Second;
    }
}
