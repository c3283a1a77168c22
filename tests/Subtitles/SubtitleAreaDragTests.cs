/*
 * Drives the subtitle strip's editor with hand-made pointer events over a 1920×1080 player. The
 * strip opens at the saved position plus an offset. Drags are clamped between 30 and 1050 and
 * write the saved position back, and the frame's alpha follows hover and drag state.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class SubtitleAreaDragTests
{
    /// <summary>
    /// A pointer pressed at (300, 300) and now dy pixels above it; dragging tells the exit handler
    /// whether a drag is still in progress.
    /// </summary>
    static UnityEngine.EventSystems.PointerEventData Drag(float dy, bool dragging = true)
    {
        var e = UiKit.Pointer();
        e.pressPosition = new Vector2(300, 300);
        e.position = e.pressPosition + new Vector2(0, dy);
        e.dragging = dragging;
        return e;
    }

    [Fact]
    public void TheSubtitleStripOpensAtItsSavedHeightAndIsKeptWithinTheViewWhenDragged()
    {
        EditorMainKit.PrepareProject();
        EditorMainKit.PutEditorData();
        var work = new TempWorkCache();
        var go = new GameObject("[SRT PLAYER]", typeof(RectTransform));
        ((RectTransform)go.transform).sizeDelta = new Vector2(1920, 1080);
        try
        {
            new VisionFileSrt();
            var player = go.AddComponent<SubtitlePlayer>();
            UiKit.Call(player, "Init");
            SubtitlePlayer.SrtSetting.PositionY = 200;
            var area = go.transform.Find("[Area]");
            var strip = area.gameObject.AddComponent<SubtitlePlayerEditor>();
            var frame = area.GetComponent<Image>();
            EngineLoop.RunFrame(0.02f);
            // A saved 200 shows at 230, so the strip sits 30 above the saved value. A drag down by
            // 500 stops at 30 with 0 saved, and a drag up by 2000 stops at 1050 with 1020 saved,
            // which is the 1080 height less that 30.
            Assert.Equal(230f, strip.Rect.anchoredPosition.y, 3);
            Assert.Equal(0f, frame.color.a);

            strip.OnPointerEnter(Drag(0));
            Assert.Equal(1f, frame.color.a);
            strip.OnPointerDown(Drag(0));
            strip.OnDrag(Drag(-500));
            Assert.Equal(30f, strip.Rect.anchoredPosition.y, 3);
            Assert.Equal(0f, SubtitlePlayer.SrtSetting.PositionY);

            strip.OnDrag(Drag(2000));
            Assert.Equal(1050f, strip.Rect.anchoredPosition.y, 3);
            Assert.Equal(1020f, SubtitlePlayer.SrtSetting.PositionY);

            // 拖动中离开: 高亮保留; 松开后离开才熄灭
            strip.OnPointerExit(Drag(2000));
            Assert.Equal(1f, frame.color.a);
            strip.OnPointerExit(Drag(0, false));
            Assert.Equal(0f, frame.color.a);
        }
        finally
        {
            Object.DestroyImmediate(go);
            work.Dispose();
        }
    }
}
