/*
 * Keeps a canvas layer switched on across a span. CanvasLayerAnimator.SetCnavasAnimate adds one
 * between the end of the show and the start of the hide.
 */
using UnityEngine;


public class icanim_KeepCanvasVisible : icanim_CanvasBase
{
    public icanim_KeepCanvasVisible()
    {
    }

    /// <summary>
    /// item must be non-null, since its guid is read here.
    /// </summary>
    public icanim_KeepCanvasVisible(ICanvasLayer item, float from, float to)
    {
        targetBehaviour = item;
        targetGuid = item.guid;
        StartTime = from;
        Length = to - from;
        DisplayName = "保持显示(系统)";
    }

    protected override void SeekRelative(float relativeTime)
    {
        var instance = Target();
        if (instance)
        {
            if (!instance.Visible)
            {
                instance.gameObject.SetActive(true);
            }
        }
    }


}
