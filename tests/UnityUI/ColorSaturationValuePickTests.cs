/*
 * Tests ColorPickerSVImage and ColorPickerDragHandle. A press on the square moves the handle to
 * the pressed point and reports it divided by XMax and YMax. A drag then moves the handle by the
 * pointer's travel, clamped to 0..XMax and 0..YMax.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ColorSaturationValuePickTests
{
    [Fact]
    public void PressingTheSquarePlacesTheHandleThereAndDraggingItStopsAtTheEdges()
    {
        var canvas = new GameObject("canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        var square = UiKit.Add<Image>("sv", canvas).gameObject.AddComponent<ColorPickerSVImage>();
        square.transform.position = new Vector3(500, 400, 0);
        var handle = UiKit.Add<Image>("handle", square.gameObject).gameObject.AddComponent<ColorPickerDragHandle>();
        handle.XMax = 200;
        handle.YMax = 100;
        UiKit.Set(square, "handle", handle);
        var heard = new List<Vector2>();
        handle.PointerPositionChanged.AddListener(heard.Add);
        try
        {
            EngineLoop.RunFrame();
            var e = UiKit.Pointer();
            e.position = new Vector2(550, 420);
            square.OnPointerDown(e);
            // The press is (50,20) from the square's centre (500,400) and the handle lands at
            // (150,70), half of XMax and YMax further on. Then 150/200 = 0.75 and 70/100 = 0.7.
            Assert.Equal(new Vector2(150, 70), handle.Rect.anchoredPosition);
            Assert.Equal(new Vector2(0.75f, 0.7f), heard[0]);

            e.pressPosition = e.position;
            handle.OnBeginDrag(e);
            e.position = e.pressPosition + new Vector2(100, -100);
            handle.OnDrag(e);
            // Moving by (100,-100) from (150,70) gives (250,-30), which is clamped to (200,0).
            Assert.Equal(new Vector2(200, 0), handle.Rect.anchoredPosition);
            Assert.Equal(new Vector2(1, 0), handle.GetSV());
        }
        finally { Object.DestroyImmediate(canvas); }
    }
}
