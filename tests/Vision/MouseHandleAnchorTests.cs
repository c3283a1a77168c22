/*
 * Resizes a box from its lower-right handle and checks its size and position both during and after
 * the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MouseHandleAnchorTests
{
    [Fact]
    public void DraggingTheLowerRightHandleGrowsTheRectKeepingItsTopLeftAndEndsOnWholeUnits()
    {
        MouseHandleAnchor box = UiKit.Add<MouseHandleAnchor>("box");
        RectTransform rect = (RectTransform)box.transform;
        rect.sizeDelta = new Vector2(100f, 50f);
        MouseHandleAnchorProvider corner = UiKit.Add<MouseHandleAnchorProvider>("corner");
        corner.anchor = TextAnchor.LowerRight;
        corner.OnPointerEnter(UiKit.Pointer());
        PointerEventData pointer = UiKit.Pointer();

        box.OnPointerDown(pointer);
        corner.OnPointerExit(pointer);
        pointer.position = new Vector2(10.7f, -6.2f);
        box.OnDrag(pointer);

        Assert.Equal(HandleAnchor2D.none, MouseHandleAnchor.Anchor);
        Assert.Equal(new Vector2(110.7f, 56.2f), rect.sizeDelta);
        // Worked numbers: dragging by (10.7, -6.2) grows the size by (10.7, 6.2) and moves the
        // anchored position by half of that, (5.35, -3.1), so the top-left edge holds. Pointer up
        // then rounds both values to whole units.
        Assert.Equal(new Vector2(5.35f, -3.1f), rect.anchoredPosition);
        box.OnPointerUp(pointer);
        Assert.Equal(new Vector2(110f, 56f), rect.sizeDelta);
        Assert.Equal(new Vector2(5f, -3f), rect.anchoredPosition);
    }
}
