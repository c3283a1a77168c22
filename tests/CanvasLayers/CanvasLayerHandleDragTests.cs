/*
 * Drags a canvas layer with the resize tool through a corner handle and an edge handle, and with
 * the move tool on a half-scale canvas. It checks the size and position each drag leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection("UnityEngine loop")]
public class CanvasLayerHandleDragTests
{
    static RectMonoBehaviour Layer(GameObject canvas)
    {
        var layer = UiKit.Add<RectMonoBehaviour>("layer", canvas);
        layer.Rect.sizeDelta = new Vector2(100, 50);
        layer.Rect.anchoredPosition = Vector2.zero;
        return layer;
    }

    static GameObject Canvas(float scale)
    {
        var canvas = new GameObject("canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height) * scale;
        return canvas;
    }

    static void Drag(CanvasLayerRectangleTools tool, Vector2 by)
    {
        var e = UiKit.Pointer();
        e.pressPosition = new Vector2(300, 200);
        e.position = e.pressPosition;
        tool.Begin(e);
        // The second step gives the full offset from the press point. The result must therefore
        // follow the pointer's total offset from the press, not the sum of both steps.
        e.position = e.pressPosition + by / 2;
        tool.Draging(e);
        e.position = e.pressPosition + by;
        tool.Draging(e);
        tool.End(e);
    }

    static CanvasLayerRectanglePivot Handle(GameObject canvas, Vector2 represent)
    {
        var handle = UiKit.Add<CanvasLayerRectanglePivot>("handle", canvas);
        handle.RepresentPivot = represent;
        return handle;
    }

    [Fact]
    public void DraggingACornerHandleResizesTheLayerAndKeepsTheOppositeCornerInPlace()
    {
        var canvas = Canvas(1);
        try
        {
            var layer = Layer(canvas);
            Drag(new CanvasLayerRectangleTool_Resize(layer) { current = Handle(canvas, Vector2.one) }, new Vector2(20, 10));
            Assert.Equal(new Vector2(120, 60), layer.Rect.sizeDelta);
            Assert.Equal(new Vector2(0.5f, 0.5f), layer.Rect.pivot);
            // The layer grows by (20, 10) and its centre moves half that, to (10, 5), so the
            // bottom-left corner stays at (-50, -25).
            Assert.Equal(new Vector2(10, 5), layer.Rect.anchoredPosition);
        }
        finally { Object.DestroyImmediate(canvas); }
    }

    [Fact]
    public void AnEdgeHandleResizesOnlyAcrossItsEdge()
    {
        var canvas = Canvas(1);
        try
        {
            var layer = Layer(canvas);
            Drag(new CanvasLayerRectangleTool_Resize(layer) { current = Handle(canvas, new Vector2(0, 0.5f)) }, new Vector2(-20, 30));
            Assert.Equal(new Vector2(120, 50), layer.Rect.sizeDelta);
            // Only the x of the drag counts for a left-edge handle: width 100 + 20 = 120 and
            // centre -10, so the right edge stays at -10 + 60 = 50.
            Assert.Equal(new Vector2(-10, 0), layer.Rect.anchoredPosition);
        }
        finally { Object.DestroyImmediate(canvas); }
    }

    [Fact]
    public void DraggingTheLayerMovesItByThePointerInCanvasUnits()
    {
        var canvas = Canvas(0.5f);
        try
        {
            var layer = Layer(canvas);
            Drag(new CanvasLayerRectangleTools(layer), new Vector2(40, -20));
            // On the half-scale canvas the pointer's (40, -20) becomes (20, -10).
            Assert.Equal(new Vector2(20, -10), layer.Rect.anchoredPosition);
            Assert.Equal(new Vector2(100, 50), layer.Rect.sizeDelta);
        }
        finally { Object.DestroyImmediate(canvas); }
    }
}
