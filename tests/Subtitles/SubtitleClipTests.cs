/*
 * Tests the timeline block for one caption, built with only its text and icon children and given a
 * caption through its private SetClip by reflection. The first test checks that position and width
 * follow the caption's times scaled by FixedRatio × TimeScale, and that the shown text drops the
 * {b} prefix or is cut short with an ellipsis. The second moves a block and checks that
 * EditorEndEdit rewrites and saves the caption's times.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class SubtitleClipTests
{
    static Timeline_SubtitleClip Clip(GameObject parent)
    {
        var clip = UiKit.Add<Timeline_SubtitleClip>("clip", parent);
        UiKit.Set(clip, "pretxt", UiKit.Add<Text>("text", clip.gameObject));
        UiKit.Set(clip, "Icon", UiKit.Add<Image>("icon", clip.gameObject));
        return clip;
    }

    static void Show(Timeline_SubtitleClip clip, Subtitle caption)
    {
        // SetClip is found by its single Subtitle parameter; if no such method exists, GetMethod
        // returns null and Invoke throws.
        typeof(Timeline_SubtitleClip).GetMethod("SetClip", BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(Subtitle) }, null).Invoke(clip, new object[] { caption });
    }

    [Fact]
    public void ASubtitleBlockSitsAtItsTimeAndShowsAsMuchOfTheCaptionAsFits()
    {
        var row = new GameObject("row", typeof(RectTransform));
        try
        {
            var scale = Player.FixedRatio * Player.TimeScale;
            var fits = Clip(row);
            Show(fits, new Subtitle { start = 2, end = 4, content = "{b}你好" });
            var rect = (RectTransform)fits.transform;
            // x is the start plus Player.Offset in seconds, times the scale; the width is the 2 s
            // duration times the same scale.
            Assert.Equal((2 + Player.Offset) * scale, rect.anchoredPosition.x, 3);
            Assert.Equal(2 * scale, rect.sizeDelta.x, 3);
            var text = (Text)UiKit.Get(fits, "pretxt");
            Assert.Equal("你好", text.text);

            var tiny = Clip(row);
            // A 0.05 s block has no room for text, so only the ellipsis is shown.
            Show(tiny, new Subtitle { start = 0, end = 0.05f, content = "很短" });
            Assert.Equal("…", ((Text)UiKit.Get(tiny, "pretxt")).text);

            var longText = new string('字', 200);
            var cut = Clip(row);
            Show(cut, new Subtitle { start = 0, end = 1, content = longText });
            var shown = ((Text)UiKit.Get(cut, "pretxt")).text;
            Assert.EndsWith("…", shown);
            Assert.True(shown.Length < longText.Length);
        }
        finally
        {
            Object.DestroyImmediate(row);
        }
    }

    [Fact]
    public void MovingASubtitleBlockRewritesTheCaptionsTimesAndSavesThem()
    {
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        var work = new TempWorkCache();
        var go = new GameObject("[SRT PLAYER]", typeof(RectTransform));
        try
        {
            var srt = new VisionFileSrt();
            var player = go.AddComponent<SubtitlePlayer>();
            UiKit.Call(player, "Init");
            var caption = player.TryAddSubtitleAt(1f, "移动");
            var clip = Clip(go);
            Show(clip, caption);

            var rect = (RectTransform)clip.transform;
            // One second's worth of pixels to the right: the line added at 1 s, ending at 2.2 s,
            // becomes 2-3.2, keeping its 1.2 s length, and the saved file holds the new start.
            rect.anchoredPosition += new Vector2(Player.FixedRatio * Player.TimeScale, 0);
            clip.EditorEndEdit();
            Assert.Equal(2f, caption.start, 3);
            Assert.Equal(3.2f, caption.end, 3);
            Assert.Contains("\"start\":2.0,", System.IO.File.ReadAllText(srt.Path));
        }
        finally
        {
            Object.DestroyImmediate(go);
            work.Dispose();
        }
    }
}
