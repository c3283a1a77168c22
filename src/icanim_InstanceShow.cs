/*
 * Makes a single graphic visible. Each seek inside the span turns the target visible if it is
 * hidden.
 */
using UnityEngine;


/// <summary>
/// 显示，几乎立即可见
/// </summary>
public class icanim_InstanceShow : icanim_GraphicBase
{
    public icanim_InstanceShow()
    {
    }

    /// <summary>
    /// 在指定时间显示
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="starttime"></param>
    public icanim_InstanceShow(string guid, float starttime)
    {
        DisplayName = "出现";
        StartTime = starttime;
        targetGuid = guid;
        // A fixed 0.1-second span at the default speed.
        Length = 0.1f;
    }


    protected override void SeekRelative(float relativeTime)
    {
        var image = Target();
        if (image)
        {
            if (!image.Visible)
            {
                image.SetVisible(true);
            }
        }
    }
}
