/*
 * Shows a whole canvas layer. Each seek inside the span activates the layer's GameObject if the
 * layer is not visible.
 */
using UnityEngine;


public class icanim_InstanceShowCanvas : icanim_CanvasBase
{
    public icanim_InstanceShowCanvas()
    {
    }

    public icanim_InstanceShowCanvas(string guid, float from, float to)
    {
        DisplayName = "显示";
        StartTime = from;
        Length = to - from;
        targetGuid = guid;
    }

    /// <summary>
    /// Presetting targetBehaviour lets Target skip the guid lookup.
    /// </summary>
    public icanim_InstanceShowCanvas(ICanvasLayer item, float from, float to) : this(item.guid, from, to)
    {
        this.targetBehaviour = item;
    }

    protected override void SeekRelative(float relativeTime)
    {
        var canvas = Target();
        if (canvas)
        {
            if (!canvas.Visible)
            {
                canvas.gameObject.SetActive(true);
            }
        }
    }
}
