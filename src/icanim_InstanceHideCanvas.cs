/*
 * Hides a whole canvas layer. Each seek inside the span deactivates the layer's GameObject if the
 * layer is visible.
 */
using UnityEngine;



/// <summary>
/// 画布隐藏
/// </summary>
public class icanim_InstanceHideCanvas : icanim_CanvasBase
{
    public icanim_InstanceHideCanvas()
    {

    }

    /// <summary>
    /// 在指定时间段内
    /// </summary>
    /// <param name="guid"></param>
    /// <param name="from"></param>
    /// <param name="to"></param>
    public icanim_InstanceHideCanvas(string guid, float from, float to)
    {
        DisplayName = "消失";
        StartTime = from;
        Length = to - from;
        targetGuid = guid;
    }

    /// <summary>
    /// The int times are widened to float by the chained constructor. Presetting targetBehaviour
    /// lets Target skip the guid lookup.
    /// </summary>
    public icanim_InstanceHideCanvas(ICanvasLayer item,  int from,  int to) : this(item.guid, from, to)
    {
        targetBehaviour = item;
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
