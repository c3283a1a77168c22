/*
 * Tests that pressing an edge handle picks resize or rotate from where the pointer lands relative
 * to the handle's screen position, and that releasing clears the choice. The pointer is read from
 * Input.mousePosition, which is saved and restored.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class EdgeHandleTests
{
    [Fact]
    public void PressingAHandleOnItsCentreLinesResizesElsewhereRotatesAndReleasingEndsIt()
    {
        var handle = UiKit.Add<SingleInstance2DEditorEditorRectEdgeHandle>("handle");
        // Only the topRight anchor is exercised here.
        handle.Anchor = EdgeHandleAnchor.topRight;
        var old = Input.mousePosition;
        try
        {
            // 控制点的世界位置以屏幕中心为原点
            handle.transform.position = new Vector3(100, 50, 0);
            var centre = new Vector3(Screen.width / 2f + 100, Screen.height / 2f + 50);

            // An offset of (2, 9) is close to the handle's vertical centre line, so the press
            // resizes.
            Input.mousePosition = centre + new Vector3(2, 9);
            handle.OnPointerDown(UiKit.Pointer());
            Assert.Equal(EdgeHandleType.resize, handle.GetHandleType());
            // Releasing returns the handle to none before the next press.
            handle.OnPointerUp(UiKit.Pointer());
            Assert.Equal(EdgeHandleType.none, handle.GetHandleType());

            // An offset of (6, −5) is near neither centre line, so the press rotates.
            Input.mousePosition = centre + new Vector3(6, -5);
            handle.OnPointerDown(UiKit.Pointer());
            Assert.Equal(EdgeHandleType.rotate, handle.GetHandleType());
        }
        finally
        {
            Input.mousePosition = old;
            Object.DestroyImmediate(handle.gameObject);
        }
    }
}
