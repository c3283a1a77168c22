/*
 * Keeps a single graphic hidden across a span. Each seek inside the span hides the target if it is
 * visible.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Vision;

/// <summary>
/// 不出现
/// </summary>
public class icanim_KeepInVisible : icanim_GraphicBase
{

    /// <summary>
    /// 创建一个图像不出现,不出现的动画
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public icanim_KeepInVisible(string guid, float from, float to )
    {
        DisplayName = "不显示";
        StartTime = from;
        Length = to - from;        
        targetGuid = guid;
    }


    protected override void SeekRelative(float relativeTime)
    {
        var behaviour = Target();
        if (behaviour)
        {
            if (behaviour.Visible)
            {
                behaviour.SetVisible(false);
                return;
            }
        }
        else
        {
            // A target that cannot be found logs a warning on every seek within the span.
            TalbevikDebug.LogWarning(new Exception("Find not graphic item with " + targetGuid));
        }
    }
}
