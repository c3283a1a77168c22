/*
 * Keeps a single graphic visible across a span. Each seek inside the span shows the target if it
 * is hidden.
 */
using UnityEngine;
using Vision;

/// <summary>
/// 保持显示
/// </summary>
public class icanim_KeepVisible : icanim_GraphicBase
{
    /// <summary>
    /// The built-in emphasis sample uses this constructor and sets its fields by initializer.
    /// </summary>
    public icanim_KeepVisible()
    {
    }

    /// <summary>
    /// 在指定时间段内保持显示
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public icanim_KeepVisible(string guid, float from, float to)
    {
        DisplayName = "显示";
        StartTime = from;
        Length = to - from;
        targetGuid = guid;
    }
    protected override void SeekRelative(float relativeTime)
    {
        var behaviour = Target();
        if (behaviour)
        {
            if (!behaviour.Visible)
            {
                behaviour.SetVisible(true);
            }
        }
    }

}
