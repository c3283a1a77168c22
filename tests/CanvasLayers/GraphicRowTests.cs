/*
 * Tests that a timeline row for a graphic shows a bar spanning its clip, links both ways to the
 * graphic, and retimes the clip when the bar is moved. The row, its bar, the bar's left and right
 * blocks with labels, and the title field are built and wired by reflection. Player.Offset is
 * saved, zeroed and restored so pixel positions map straight to seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class GraphicRowTests
{
    [Fact]
    public void AGraphicsRowSpansItsShowToHideAnimationsAndMovingTheBarRetimesTheGraphic()
    {
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        var offset = Player.Offset;
        Player.Offset = 0;
        var holder = new GameObject("graphic holder", typeof(RectTransform));
        // The holder is kept inactive so the logo is not played or shown.
        holder.SetActive(false);
        var logo = UiKit.Add<VisionImageBehaviour>("logo", holder);
        // The clip runs from 1 to 4, so the bar should start at 1 second and be 3 seconds wide.
        UiKit.Set(logo, "referenceClip", new RawImageClip { start = 1, end = 4 });
        var row = UiKit.Add<Timeline_CanvasGraphic>("row");
        var bar = UiKit.Add<CanvasLayerAnimateInfoClip>("bar", row.gameObject);
        foreach (var side in new[] { "left", "right" })
        {
            UiKit.Set(bar, side, UiKit.Add<CanvasLayerAnimateInfoClipBlock>(side, bar.gameObject));
            UiKit.Add<Text>("label", bar.transform.Find(side).gameObject);
        }
        UiKit.Set(bar, "body", UiKit.Add<RectTransform>("body", bar.gameObject));
        var title = UiKit.Add<InputField>("title", row.gameObject);
        title.gameObject.AddComponent<PopupTipsTextFollow>();
        UiKit.Set(row, "animInfo", bar);
        UiKit.Set(row, "titleField", title);
        try
        {
            // One frame lets the new components start before SetTarget uses them.
            EngineLoop.RunFrame(0.02f);
            UiKit.Call(row, "SetTarget", logo);
            Assert.Equal(("logo", "logo"), (row.name, title.text));
            // SetTarget also stores the row on the graphic, which links them back.
            Assert.Same(row, UiKit.Get(logo, "referenceTimeline"));
            Assert.Same(logo.ShowGraphicAnim, bar.StartAnim);
            Assert.Same(logo.HideGraphicAnim, bar.ExitAnim);
            // Dividing by Time2Pixel turns pixels back into seconds: x = 1 and width = 4 − 1 = 3.
            Assert.Equal((1f, 3f), (bar.Rect.anchoredPosition.x / Player.Time2Pixel, bar.Rect.sizeDelta.x / Player.Time2Pixel));

            // Moving the bar by Time2Pixel pixels moves it by one second.
            bar.Rect.anchoredPosition += new Vector2(Player.Time2Pixel, 0);
            UiKit.Call(bar, "UpdateAnimateInfoImmediately");
            // After the one-second shift the clip runs from 2 to 5, keeping its length of 3, and
            // the show animation now starts at 2.
            Assert.Equal((2f, 5f, 2f), (logo.referenceClip.start, logo.referenceClip.end, logo.ShowGraphicAnim.StartTime));
        }
        finally
        {
            Player.Offset = offset;
            Object.DestroyImmediate(row.gameObject);
            Object.DestroyImmediate(holder);
        }
    }
}
