/*
 * Resizes the frame from a dragged handle. Begin moves the pivot to the point opposite the handle
 * so that side stays fixed, Draging sets the size from the total drag since the press, and End
 * restores the original pivot.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CanvasLayerRectangleTool_Resize : CanvasLayerRectangleTools
{
    private Vector2 baseSize;
    private Vector2 recordAnchor;

    public CanvasLayerRectangleTool_Resize(RectMonoBehaviour target) : base(target)
    {
    }

    public override void Begin(PointerEventData eventData)
    {
        canvas = target.GetComponentInParent<Canvas>();
        baseSize = target.Rect.sizeDelta;
        recordAnchor = target.Rect.pivot;

        VisionRectTransformTool.ResetPivot(target.Rect, Vector2.one - current.RepresentPivot);
    }

    public override void Draging(PointerEventData eventData)
    {
        // Measured from the press point, so the size is always baseSize plus the total drag rather
        // than a per-frame sum.
        Vector2 delta = eventData.position - eventData.pressPosition;

        delta = VisionHelper.ZoomFromScreenResolution(canvas, delta);

        var pivot = target.Rect.pivot;

        // 需要知道这次拖拽的方向。
        float dot = Vector2.Dot(delta, target.Rect.right) * ((current.RepresentPivot - pivot).x > 0 ? 1 : -1);
        float sim = Vector2.Dot(delta, target.Rect.up) * ((current.RepresentPivot - pivot).y > 0 ? 1 : -1);

        // Each axis is projected onto the frame's right or up and flipped when the handle lies on
        // the negative side of the pivot. For example, a right-edge handle at (1, 0.5) puts the
        // pivot at (0, 0.5), so dragging 30 units right adds 30 to the width, and y is zeroed
        // because the handle and pivot share y.
        var deltaSize = new Vector2(dot, sim);
        var x = current.RepresentPivot.x - pivot.x;
        var y = current.RepresentPivot.y - pivot.y;

        if (x == 0)
        {
            deltaSize.x = 0;
        }

        if (y == 0)
        {
            deltaSize.y = 0;
        }

        target.Rect.sizeDelta = baseSize + deltaSize;
    }

    public override void End(PointerEventData eventData)
    {
        VisionRectTransformTool.ResetPivot(target.Rect, recordAnchor);
    }
}
