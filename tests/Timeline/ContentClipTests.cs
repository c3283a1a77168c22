/*
 * Creates TimelineContentClip blocks on a row, each with an icon, a text and one private
 * ColorConfig built by reflection that names a clip type and its colour. Each block is filled
 * through the private SetItem with a ContentRange. The test checks the block's x and width from
 * Player.Time2AnchoredPosition and Player.Offset, its colour and label, and that its duration
 * property moves only the end. It also checks that a clip shorter than the minimum drawn width
 * keeps its real times.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ContentClipTests
{
    static TimelineContentClip Block(GameObject row, string colourName, Color colour)
    {
        var clip = UiKit.Add<TimelineContentClip>("block", row);
        clip.gameObject.AddComponent<Image>();
        UiKit.Set(clip, "Icon", UiKit.Add<Image>("icon", clip.gameObject));
        UiKit.Set(clip, "txt", UiKit.Add<Text>("txt", clip.gameObject));
        // ColorConfig is a non-public nested type; the array given to Colors holds just the one
        // entry, named "localaudioclip".
        var cfgType = typeof(TimelineContentClip).GetNestedType("ColorConfig", BindingFlags.NonPublic);
        var cfg = Activator.CreateInstance(cfgType);
        cfgType.GetField("Name").SetValue(cfg, colourName);
        cfgType.GetField("color").SetValue(cfg, colour);
        var colours = Array.CreateInstance(cfgType, 1);
        colours.SetValue(cfg, 0);
        UiKit.Set(clip, "Colors", colours);
        return clip;
    }

    static void SetItem(TimelineContentClip clip, ContentRange range) => UiKit.Call(clip, "SetItem", range, null);

    [Fact]
    public void AContentBlockSitsAtItsTimeTakesItsTypesColourAndItsDurationFieldMovesOnlyTheEnd()
    {
        var row = new GameObject("row", typeof(RectTransform));
        try
        {
            var sound = Block(row, "localaudioclip", Color.red);
            SetItem(sound, new LocalAudioClip { start = 1, end = 3, AudioName = "雨声" });
            var rect = (RectTransform)sound.transform;
            float scale = Player.Time2AnchoredPosition;
            // Start 1 gives x = (1 + Offset) * scale, and the 1–3 span gives a width of 2 * scale.
            Assert.Equal((1 + Player.Offset) * scale, rect.anchoredPosition.x, 3);
            Assert.Equal(2 * scale, rect.sizeDelta.x, 3);
            Assert.Equal(Color.red, sound.GetComponent<Image>().color);
            Assert.Equal("雨声", ((Text)UiKit.Get(sound, "txt")).text);

            var props = sound.GetProperties();
            // props[1] holds the duration, 2; setting it to 5 keeps start 1 and moves the end to
            // 6.
            Assert.Equal(2f, ((GaldaNix_float)props[1]).Value, 3);
            ((GaldaNix_float)props[1]).Value = 5;
            Assert.Equal((1f, 6f), (sound.Clip.start, sound.Clip.end));

            // a type with no colour entry is grey; a very short clip is drawn at the minimum width
            var text = Block(row, "localaudioclip", Color.red);
            SetItem(text, new TextClip { start = 0, end = 0.001f });
            Assert.Equal(Color.gray, text.GetComponent<Image>().color);
            Assert.Equal("未输入文本", ((Text)UiKit.Get(text, "txt")).text);
            // 0.001 s would draw narrower than TimelineClipMiniwidth, so the block is widened
            // while Clip.end stays 0.001.
            Assert.Equal(Vision.MovieDirector.Editor.Setting.TimelineClipMiniwidth, ((RectTransform)text.transform).sizeDelta.x, 3);
            Assert.Equal(0.001f, text.Clip.end, 4);
        }
        finally { UnityEngine.Object.DestroyImmediate(row); }
    }

    [Fact]
    public void EndingAnEditOnAClipDrawnAtTheMinimumWidthKeepsItsRealDuration()
    {
        var row = new GameObject("row", typeof(RectTransform));
        try
        {
            var block = Block(row, "localaudioclip", Color.red);
            var text = new TextClip { start = 1, end = 1.001f };
            SetItem(block, text);
            // EditorEndEdit on a widened block keeps start 1 and length 0.001 instead of taking
            // the drawn width as the duration.
            block.EditorEndEdit();
            Assert.Equal(1f, text.start, 3);
            Assert.Equal(0.001f, text.end - text.start, 4);
        }
        finally { UnityEngine.Object.DestroyImmediate(row); }
    }
}
