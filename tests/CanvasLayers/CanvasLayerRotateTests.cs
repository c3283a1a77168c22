/*
 * Tests that dragging the rotate tool's handle turns a layer about a centre object and carries the
 * layer's position around with it. A screen-sized canvas holds both objects, and the tool reads
 * the pointer from the shared Input.mousePosition during Begin and Draging. The layer starts at
 * (100, 0) and the pointer starts on the same spot, 100 pixels right of the screen centre.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CanvasLayerRotateTests
{
    [Fact]
    public void DraggingTheRotateHandleAQuarterTurnAroundTheCentreTurnsTheLayerAQuarter()
    {
        var canvas = new GameObject("canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
        var center = UiKit.Add<RectMonoBehaviour>("centre", canvas);
        var layer = UiKit.Add<RectMonoBehaviour>("layer", canvas);
        layer.Rect.sizeDelta = new Vector2(50, 20);
        layer.transform.position = new Vector3(100, 0, 0);
        var tool = new CanvasLayerRectangleTool_Rotate(layer);
        // The centre is set through reflection, before Begin, so the drag has its pivot.
        UiKit.Call(tool, "SetCenter", center.Rect);
        try
        {
            Input.mousePosition = new Vector3(Screen.width / 2 + 100, Screen.height / 2, 0);
            tool.Begin(UiKit.Pointer());
            // The intermediate step at 45 degrees (70.7107 ≈ 100·cos 45°) walks the pointer along
            // the circle instead of jumping a quarter turn.
            Input.mousePosition = new Vector3(Screen.width / 2 + 70.7107f, Screen.height / 2 + 70.7107f, 0);
            tool.Draging(UiKit.Pointer());
            Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2 + 100, 0);
            tool.Draging(UiKit.Pointer());
            // The pointer has swept from (100, 0) to (0, 100) about the centre, so z is 90 and the
            // layer at radius 100 ends at (0, 100).
            Assert.Equal(90f, layer.transform.eulerAngles.z, 1);
            Assert.Equal(0f, layer.transform.position.x, 2);
            Assert.Equal(100f, layer.transform.position.y, 2);

            // Dragging back to the start point undoes the turn, putting the layer back at (100,
            // 0).
            Input.mousePosition = new Vector3(Screen.width / 2 + 100, Screen.height / 2, 0);
            tool.Draging(UiKit.Pointer());
            Assert.Equal(100f, layer.transform.position.x, 2);
            Assert.Equal(0f, layer.transform.position.y, 2);
        }
        finally
        {
            // Input.mousePosition is shared across the collection, so it is reset for the tests
            // that run next.
            Input.mousePosition = Vector3.zero;
            Object.DestroyImmediate(canvas);
        }
    }
}
