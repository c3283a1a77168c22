/*
 * Tests that ColorPickerHDRHueProvider turns a press or drag into a hue from the pointer's angle
 * around the wheel's centre. It places the handle on a circle of radius 145 in that direction, and
 * on the first frame it reports hue 0 with the handle at (145,0).
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ColorHueWheelTests
{
    [Fact]
    public void PressingAroundTheHueWheelPicksTheHueOfThatDirectionAndMovesTheHandleThere()
    {
        var canvas = new GameObject("canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
        var wheel = new GameObject("hue wheel", typeof(RectTransform));
        wheel.transform.SetParent(canvas.transform, false);
        var handle = UiKit.Add<Image>("handle", wheel);
        var hue = wheel.AddComponent<ColorPickerHDRHueProvider>();
        wheel.transform.position = new Vector3(400, 300, 0);
        var heard = new List<float>();
        hue.onHueChanged.AddListener(heard.Add);
        try
        {
            EngineLoop.RunFrame();
            Assert.Equal(new[] { 0f }, heard);
            Assert.Equal(new Vector2(145, 0), handle.rectTransform.anchoredPosition);

            var e = UiKit.Pointer();
            e.position = new Vector2(400, 380);
            hue.OnPointerDown(e);
            // (400,380) is straight above the centre (400,300), a quarter turn, so the hue is
            // 0.25.
            Assert.Equal(0.25f, heard[1], 4);
            Assert.Equal(0f, handle.rectTransform.anchoredPosition.x, 3);
            Assert.Equal(145f, handle.rectTransform.anchoredPosition.y, 3);

            e.position = new Vector2(400, 220);
            hue.OnDrag(e);
            Assert.Equal(0.75f, hue.ComputeHUE(), 4);
            e.position = new Vector2(310, 210);
            hue.OnDrag(e);
            // (310,210) is (-90,-90) from the centre, which is 225 degrees, and 225/360 = 0.625.
            Assert.Equal(0.625f, heard[3], 4);
        }
        finally { Object.DestroyImmediate(canvas); }
    }
}
