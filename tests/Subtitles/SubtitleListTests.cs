/*
 * Builds the subtitle list panel by hand, with a row prefab holding every field the row uses, and
 * refreshes it over lines added out of order. It checks that the empty tip shows while there are
 * no lines and that a refresh sorts the player's list by start and numbers it from 1. Each shown
 * row must get its line and bounds from its neighbours, and a lone line's bounds must be 0 and
 * Player.CaptureMaxLength.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class SubtitleListTests
{
    /// <summary>
    /// The drawer's prefab row: its time fields, text, index, estimate logger and all eight buttons
    /// are set before it is used.
    /// </summary>
    static HiePropertties_SubtitleDrawerClip Row(GameObject list)
    {
        var row = UiKit.Add<HiePropertties_SubtitleDrawerClip>("row", list);
        foreach (var time in new[] { "from", "to" })
        {
            var field = UiKit.Add<InputField>(time, row.gameObject);
            UiKit.Set(row, time, field.gameObject.AddComponent<VisionClipTimeFieldInput>());
        }
        UiKit.Set(row, "txt", UiKit.Add<Text>("txt", row.gameObject));
        UiKit.Set(row, "txtInput", UiKit.Add<InputField>("content", row.gameObject));
        UiKit.Set(row, "indexDisplay", UiKit.Add<Text>("index", row.gameObject));
        var estimate = UiKit.Add<uguiTextLogger>("estimate", row.gameObject);
        UiKit.Set(estimate, "text", estimate.gameObject.AddComponent<Text>());
        UiKit.Set(row, "readcalculate", estimate);
        foreach (var button in new[] { "delete", "createBefore", "applyTimeCalculate", "tts", "tts_prev", "tts_prev_stop", "tts_split", "tts_autoParam" })
            UiKit.Set(row, button, UiKit.Add<Button>(button, row.gameObject));
        return row;
    }

    [Fact]
    public void TheListIsSortedByStartNumberedAndEachLineIsHeldBetweenItsNeighbours()
    {
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        var work = new TempWorkCache();
        var srt = new GameObject("[SRT PLAYER]", typeof(RectTransform));
        var panel = new GameObject("subtitles panel", typeof(RectTransform));
        try
        {
            var player = srt.AddComponent<SubtitlePlayer>();
            UiKit.Call(player, "Init");
            // The panel stays inactive while its parts are wired, so the components' start-up does
            // not run until SetActive(true), when everything is set.
            panel.SetActive(false);
            var drawer = panel.AddComponent<HiePropertties_SubtitleDrawer>();
            var list = UiKit.Add<GridLayoutCustom>("list", panel);
            UiKit.Set(list, "scroller", UiKit.Add<Scrollbar>("bar", panel));
            UiKit.Set(list, "m_padding", new RectOffset());
            UiKit.Set(drawer, "prefab", Row(list.gameObject));
            var tips = UiKit.Add<RectTransform>("empty tips", panel);
            UiKit.Set(drawer, "emptyListTips", tips);
            panel.SetActive(true);
            EngineLoop.RunFrame();
            EngineLoop.RunFrame();
            Assert.True(tips.gameObject.activeSelf);

            var lines = SubtitlePlayer.Srt.list;
            lines.Add(new Subtitle { start = 6, end = 8, content = "三" });
            lines.Add(new Subtitle { start = 0, end = 2, content = "一" });
            lines.Add(new Subtitle { start = 3, end = 5, content = "二" });
            // Refresh is called by hand because the lines were added straight to the list.
            UiKit.Call(drawer, "Refresh");
            EngineLoop.RunFrame();

            Assert.Equal(new[] { "一", "二", "三" }, lines.Select(l => l.content));
            Assert.Equal(new[] { 1, 2, 3 }, lines.Select(l => l.index));
            HiePropertties_SubtitleDrawerClip[] Shown()
            {
                var ds = UiKit.Get(drawer, "ds");
                // alreadyDisplay, on the drawer's private ds, holds the rows currently shown, in
                // list order.
                return ((IEnumerable<HiePropertties_SubtitleDrawerClip>)ds.GetType().GetField("alreadyDisplay").GetValue(ds)).ToArray();
            }
            var shown = Shown();
            Assert.Equal(lines, shown.Select(r => r.reference));
            // Bounds come from the neighbours' edges: the first line runs from 0 to the next
            // start, 3; the middle from the previous end, 2, to the next start, 6; the last from 5
            // to 65535.
            Assert.Equal(new[] { (0f, 3f), (2f, 6f), (5f, 65535f) }, shown.Select(r => (r.minTime, r.maxTime)));
            Assert.False(tips.gameObject.activeSelf);

            // a lone line may run from 0 to the end of the film
            lines.RemoveRange(1, 2);
            UiKit.Call(drawer, "Refresh");
            EngineLoop.RunFrame();
            var lone = Shown().Single();
            // With one line the upper bound is Player.CaptureMaxLength, not the 65535 seen for the
            // last of several lines.
            Assert.Equal((0f, (float)Player.CaptureMaxLength), (lone.minTime, lone.maxTime));
        }
        finally
        {
            Object.DestroyImmediate(panel);
            Object.DestroyImmediate(srt);
            work.Dispose();
        }
    }
}
