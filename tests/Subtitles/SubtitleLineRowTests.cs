/*
 * Tests one line's row in the subtitle list, built by hand with only the fields, buttons and track
 * it touches, over a player holding lines at 1 s and 4 s. It checks the text and speaking estimate
 * the row shows, the clamping of times typed into the from and to fields, and that applying the
 * estimate lengthens the line and moves the later one. The track singleton is swapped for the test
 * and restored in finally.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class SubtitleLineRowTests
{
    // The subtitle track the row redraws, as its Start leaves it; kept inactive (its header and lock are the scene's).
    static GameObject Track()
    {
        var go = new GameObject("subtitle track", typeof(RectTransform));
        go.SetActive(false);
        var track = go.AddComponent<Timeline_Subtitle>();
        var clip = UiKit.Add<Timeline_SubtitleClip>("clip", go);
        FrameKit.Put<Text>(clip, "pretxt");
        FrameKit.Put<Image>(clip, "Icon");
        // DataStruct is a private nested type, so it is created by reflection and given the clip
        // as its prefab.
        var ds = Activator.CreateInstance(typeof(Timeline_Subtitle).GetNestedType("DataStruct", BindingFlags.NonPublic));
        UiKit.Set(ds, "prefab", clip);
        UiKit.Set(track, "ds", ds);
        UiKit.Set(track, "addButton", UiKit.Add<Button>("add", go));
        UiKit.Set(track, "timeline", go.AddComponent(typeof(Timeline_Subtitle).GetNestedType("timelinereference", BindingFlags.NonPublic)));
        // Writing the auto-property's backing field makes this track the one
        // Timeline_Subtitle.singleton returns while the row works.
        UiKit.Set(typeof(Timeline_Subtitle), "<singleton>k__BackingField", track);
        return go;
    }

    static InputField TimeField(HiePropertties_SubtitleDrawerClip row, string name)
    {
        var input = UiKit.Add<InputField>(name, row.gameObject);
        // The row holds the VisionClipTimeFieldInput, and the InputField on the same object is the
        // one the test fires onEndEdit on.
        UiKit.Set(row, name, input.gameObject.AddComponent<VisionClipTimeFieldInput>());
        return input;
    }

    [Fact]
    public void ALinesRowShowsItsSpeakingEstimateKeepsTypedTimesInBoundsAndAppliesTheEstimate()
    {
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        var work = new TempWorkCache();
        var go = new GameObject("[SRT PLAYER]", typeof(RectTransform));
        // The scene's track is kept so finally can restore it once Track() has replaced the
        // singleton.
        var keptTrack = Timeline_Subtitle.singleton;
        var track = Track();
        var listGo = new GameObject("lines", typeof(RectTransform));
        listGo.SetActive(false);
        var list = listGo.AddComponent<GridLayoutCustom>();
        var bar = UiKit.Add<Scrollbar>("bar");
        UiKit.Set(list, "scroller", bar);
        UiKit.Set(list, "m_padding", new RectOffset());
        var row = UiKit.Add<HiePropertties_SubtitleDrawerClip>("line", list.gameObject);
        try
        {
            new VisionFileSrt();
            var player = go.AddComponent<SubtitlePlayer>();
            UiKit.Call(player, "Init");
            var line = player.TryAddSubtitleAt(1f, "你好世界，再见朋友");
            var later = player.TryAddSubtitleAt(4f, "later");

            var from = TimeField(row, "from");
            var to = TimeField(row, "to");
            var text = FrameKit.Put<InputField>(row, "txtInput");
            FrameKit.Put<Text>(row, "indexDisplay");
            var logger = UiKit.Add<uguiTextLogger>("tips", row.gameObject);
            var tips = FrameKit.Put<Text>(logger, "text");
            UiKit.Set(row, "readcalculate", logger);
            foreach (var b in new[] { "delete", "createBefore", "applyTimeCalculate", "tts", "tts_prev", "tts_prev_stop", "tts_split", "tts_autoParam" })
                UiKit.Set(row, b, UiKit.Add<Button>(b, row.gameObject));
            list.gameObject.SetActive(true);
            FrameKit.Frames();

            UiKit.Call(row, "SetParagraph", line);
            // Limits the line to 0.5–2 s; the clamps below hit these bounds.
            UiKit.Call(row, "SetTimeClamp", 0.5f, 2f);
            Assert.Equal("你好世界，再见朋友", text.text);
            // 9 characters and one pause inside: (9 × 0.33 + 0.67) × 0.6 s
            Assert.Equal("语音估算:2.18 s", tips.text);

            // an end is kept 0.25 s after the start and before the next line's bound, a start 0.125 s before the end
            to.onEndEdit.Invoke("9");
            // Traced: 9 → 2, the upper bound; 0 → 1 + 0.25 = 1.25; then a start of 3 → 1.25 −
            // 0.125 = 1.125, and 0 → the 0.5 lower bound.
            Assert.Equal(2f, line.end);
            to.onEndEdit.Invoke("0");
            Assert.Equal(1.25f, line.end);
            from.onEndEdit.Invoke("3");
            Assert.Equal(1.125f, line.start);
            from.onEndEdit.Invoke("0");
            Assert.Equal(0.5f, line.start);

            // the estimate reaches past the bound: the line grows to it and pushes the later lines back
            ((Button)UiKit.Get(row, "applyTimeCalculate")).onClick.Invoke();
            // The end becomes 0.5 + 2.184 = 2.684, past the 2 s bound. The later line moves by how
            // far the end grew, 2.684 − 1.25 = 1.434, so 4 becomes 5.434.
            Assert.Equal(0.5f + 2.184f, line.end, 3);
            Assert.Equal(4f + 2.184f - 0.75f, later.start, 3);
        }
        finally
        {
            // Restored before the objects are destroyed, so no later test finds this track as the
            // singleton.
            UiKit.Set(typeof(Timeline_Subtitle), "<singleton>k__BackingField", keptTrack);
            UnityEngine.Object.DestroyImmediate(list.gameObject);
            UnityEngine.Object.DestroyImmediate(bar.gameObject);
            UnityEngine.Object.DestroyImmediate(track);
            UnityEngine.Object.DestroyImmediate(go);
            work.Dispose();
        }
    }
}
