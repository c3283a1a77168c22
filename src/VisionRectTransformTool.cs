/*
 * Changes a RectTransform's pivot without moving it on screen. It shifts anchoredPosition by the
 * pivot change times sizeDelta along the rect's axes: size 100x50 with pivot 0.5 moved to 0
 * subtracts (50,25) when unrotated.
 */
using UnityEngine;

public static class VisionRectTransformTool
{
    public static void ResetPivot(this RectTransform rect, Vector2 pivot)
    {
        Vector2 size = rect.sizeDelta;
        Vector2 pivotDelta = rect.pivot - pivot;
        Vector2 offset = new Vector2(size.x * pivotDelta.x, size.y * pivotDelta.y);
        rect.pivot = pivot;
        rect.anchoredPosition -= (Vector2)(offset.x * rect.right + offset.y * rect.up);
    }
}
