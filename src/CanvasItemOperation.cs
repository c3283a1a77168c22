/*
 * Captures a graphic's rect position, size and Z angle once, at construction, and applies each
 * change as an offset from that captured start. Calls therefore do not accumulate: passing a
 * larger delta each frame of a drag gives the right result.
 */
using UnityEngine;

public class CanvasItemOperation
{
    private VisionGraphicBehaviour reference;
    private VisionGraphicData beginState;

    private RectTransform rect
    {
        get { return reference.Rect; }
    }

    public CanvasItemOperation(VisionGraphicBehaviour component)
    {
        reference = component;
        beginState = new VisionGraphicData(rect);
    }

    public void ApplyPositionChange(Vector2 dpos)
    {
        // The offset is applied to the captured start, not to the current value: calling with
        // (5,0) twice leaves the rect at start+(5,0), not start+(10,0).
        rect.anchoredPosition = beginState.Position + dpos;
    }

    public void ApplySizeChange(Vector2 dsize)
    {
        rect.sizeDelta = beginState.Size + dsize;
    }

    internal void ApplyAngleZChange(float angleChange)
    {
        rect.localEulerAngles = Vector3.forward * (beginState.Angle + angleChange);
    }
}
