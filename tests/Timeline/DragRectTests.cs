/*
 * Tests two dragged rectangles: a TimeRangeProvider bar whose left and right handles resize it
 * within 0 to 560, and a SelectionRectangle drawn between the press point and the pointer.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class DragRectTests
{
    [Fact]
    public void DraggingTheRangeHandlesResizesTheBarWithinZeroTo560()
    {
        var bar = UiKit.Add<TimeRangeProvider>("range");
        var left = UiKit.Add<TimeRangeProviderHandle>("left", bar.gameObject);
        var right = UiKit.Add<TimeRangeProviderHandle>("right", bar.gameObject);
        UiKit.Set(bar, "left", left);
        UiKit.Set(bar, "right", right);
        var rt = (RectTransform)bar.transform;
        rt.anchoredPosition = new Vector2(500, 0);
        rt.sizeDelta = new Vector2(40, 20);
        // A frame is run so the components initialise before the drags.
        EngineLoop.RunFrame(0.02f);

        var press = UiKit.Pointer();
        press.pressPosition = new Vector2(100, 10);
        right.OnBeginDrag(press);
        press.position = new Vector2(200, 10);
        // The bar starts at x 500 with width 40. A 100 drag to the right would make the width 140,
        // but the right end may not pass 560, so the width becomes 60.
        right.OnDrag(press);
        // 右端不过 560: 宽度最多 60
        Assert.Equal(new Vector2(60, 20), rt.sizeDelta);

        left.OnBeginDrag(press);
        press.position = new Vector2(-900, 10);
        // The left handle is pulled far past 0. The right end stays at 560, so x becomes 0 and the
        // width 560.
        left.OnDrag(press);
        // 左端停在 0, 右端不动
        Assert.Equal(Vector2.zero, rt.anchoredPosition);
        Assert.Equal(new Vector2(560, 20), rt.sizeDelta);
        Object.Destroy(bar.gameObject);
    }

    [Fact]
    public void TheSelectionBoxSpansThePressPointAndThePointerInAnyDirection()
    {
        var box = UiKit.Add<Image>("selection").gameObject.AddComponent<SelectionRectangle>();
        UiKit.Add<Image>("frame", box.gameObject);
        EngineLoop.RunFrame(0.02f);

        var drag = UiKit.Pointer();
        drag.pressPosition = new Vector2(400, 400);
        box.OnBeginDrag(drag);
        drag.position = new Vector2(384, 413);
        // The pointer moves 16 left and 13 up from the press at (400, 400), and the box size is
        // the distance on each axis, (16, 13).
        box.OnDrag(drag);

        var rt = (RectTransform)box.transform;
        Assert.Equal(new Vector2(10, 77), rt.anchoredPosition);
        Assert.Equal(new Vector2(16, 13), rt.sizeDelta);
        Object.Destroy(box.gameObject);
    }
}
