/*
 * Tests that a layer's timeline bar is placed and sized from its start, length and fade times,
 * using Player.Time2Pixel and Player.Offset. The bar's seven child parts are created and assigned
 * to its fields by name, after which UpdateGraphic lays them out. Player.Offset is static, so it
 * is reset in finally.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CanvasLayerTimelineBarTests
{
    [Fact]
    public void ALayersTimelineBarSpansItsTimeWithFadeHandlesAndNeverStartsBeforeZero()
    {
        var bar = new GameObject("layer bar", typeof(RectTransform)).AddComponent<CanvasLayerTimelineEditorHandle>();
        var parts = new System.Collections.Generic.Dictionary<string, CanvasLayerTimelineEditorHandleGUI>();
        // Each name is both the child's name and the field on the bar that holds it.
        foreach (var name in new[] { "A", "B", "C", "D", "aa", "bb", "main" })
        {
            parts[name] = UiKit.Add<CanvasLayerTimelineEditorHandleGUI>(name, bar.gameObject);
            UiKit.Set(bar, name, parts[name]);
        }
        float scale = Player.Time2Pixel;
        try
        {
            Player.Offset = 1;
            // Start 2 plus Offset 1 puts the bar at 3·scale. Length 5 gives a width of 5·scale at
            // a height of 24. The fade-in of 0.5 places B at 0.5·scale and sets aa's width, and
            // the fade-out of 1 places C at −1·scale from the end and sets bb's width.
            bar.UpdateGraphic(2, 5, 0.5f, 1);
            Assert.Equal(3 * scale, bar.Rect.anchoredPosition.x, 3);
            Assert.Equal(new Vector2(5 * scale, 24), bar.Rect.sizeDelta);
            Assert.Equal(new Vector2(0.5f * scale, 0), parts["B"].Rect.anchoredPosition);
            Assert.Equal(new Vector2(-1 * scale, 0), parts["C"].Rect.anchoredPosition);
            Assert.Equal(new Vector2(0.5f * scale, 24), parts["aa"].Rect.sizeDelta);
            Assert.Equal(new Vector2(1 * scale, 24), parts["bb"].Rect.sizeDelta);

            // Start −4 is clamped to 0 before the offset is added, so x is 0 + 1 = 1·scale rather
            // than −3·scale.
            bar.UpdateGraphic(-4, 5, 0.5f, 1);
            Assert.Equal(1 * scale, bar.Rect.anchoredPosition.x, 3);
        }
        finally
        {
            Player.Offset = 0;
            Object.DestroyImmediate(bar.gameObject);
        }
    }
}
