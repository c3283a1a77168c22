/*
 * Keeps a canvas layer switched off across a span. CanvasLayerAnimator.SetCnavasAnimate adds these
 * before the show and after the hide.
 */
using UnityEngine;


public class icanim_KeepCanvasInvisible : icanim_CanvasBase
{
    public icanim_KeepCanvasInvisible()
    {
    }

    /// <summary>
    /// item must be non-null, since its guid is read here.
    /// </summary>
    public icanim_KeepCanvasInvisible(ICanvasLayer item, float from, float to)
    {
        targetBehaviour = item;
        targetGuid = item.guid;
        StartTime = from;
        Length = to - from;
        DisplayName = "不显示(系统)";
    }

    protected override void SeekRelative(float relativeTime)
    {
        var canvas = Target();
        if (canvas)
        {
            if (canvas.Visible)
            {
                canvas.gameObject.SetActive(false);
            }
        }
    }


}
