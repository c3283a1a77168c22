/*
 * Checks the drag thumbnail. It starts hidden, a texture is scaled to fit a 96 × 48 box while
 * keeping its aspect ratio, and while visible the thumbnail moves to the mouse position each
 * frame.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class DragDropThumbnailTests
{
    [Fact]
    public void ADraggedFilesThumbnailFitsIntoNinetySixAndFollowsThePointer()
    {
        var canvas = new GameObject("canvas", typeof(RectTransform));
        canvas.AddComponent<Canvas>();
        var image = UiKit.Add<RawImage>("thumbnail", canvas);
        var display = image.gameObject.AddComponent<DragDropDisplay>();
        UiKit.Set(display, "graphic", image);
        try
        {
            EngineLoop.RunFrame();
            // The "is true" pattern passes whether the call returns false or null.
            Assert.False(UiKit.Call(display, "CheckIsVisible") is true);

            UiKit.Call(display, "SetTexture", new Texture2D(200, 100));
            // 200 × 100 scales by min(96/200, 48/100) = 0.48 to 96 × 48, and 20 × 30 scales by
            // min(96/20, 48/30) = 1.6 to 32 × 48.
            Assert.Equal(new Vector2(96, 48), image.rectTransform.sizeDelta);
            UiKit.Call(display, "SetTexture", new Texture2D(20, 30));
            Assert.Equal(new Vector2(32, 48), image.rectTransform.sizeDelta);

            UiKit.Call(display, "SetVisible", true);
            // The mouse position is set by hand and put back to zero in finally.
            Input.mousePosition = new Vector3(300, 200, 0);
            EngineLoop.RunFrame();
            Assert.Equal(new Vector2(300, 200), display.Rect.anchoredPosition);
        }
        finally
        {
            Input.mousePosition = Vector3.zero;
            Object.DestroyImmediate(canvas);
        }
    }
}
