/*
 * Hides a single graphic. Each seek inside the span turns the target invisible if it is visible,
 * whatever the relative time.
 */
using UnityEngine;

/// <summary>
/// 消失
/// </summary>

public class icanim_InstanceHide : icanim_GraphicBase
{
    /// <summary>
    /// The built-in exit sample uses this constructor and sets its fields by initializer.
    /// </summary>
    public icanim_InstanceHide()
    {
    }

    /// <summary>
    /// 在指定时间段内
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public icanim_InstanceHide(string guid, float from, float to)
    {
        DisplayName = "消失";
        StartTime = from;
        Length = to - from;
        targetGuid = guid;
    }


    protected override void SeekRelative(float relativeTime)
    {
        var image = Target();
        if (image)
        {
            if (image.Visible)
            {
                image.SetVisible(false);
            }
        }
    }
}
