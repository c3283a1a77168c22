/*
 * Inside a TempWorkCache, creates the timeline panel from a row prefab and a new timeline. It
 * binds a GaldaNixDrawer_ClipRange with start and end number fields to a subtitle in that
 * timeline. It checks that the row finds the timeline by the clip's TimelineID and shows the
 * clip's times. It also checks that typed values are written back to the clip, swapped when out of
 * order and pushed apart when equal.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ClipTimeRowTests
{
    [Fact]
    public void AStartTypedPastTheEndSwapsThemAndAStartTypedOntoTheEndPushesTheEndATenthOn()
    {
        using (new TempWorkCache())
        {
            var prefab = TimelinePanelKit.ContentRowPrefab();
            var panel = TimelinePanelKit.TimelinePanel(prefab);
            var go = new GameObject("clip range", typeof(RectTransform));
            try
            {
                var timeline = TimelineGUIManager.CreateNewTimeline();
                var row = go.AddComponent<GaldaNixDrawer_ClipRange>();
                var start = UiKit.Add<GaldaNixDrawer_NumberField>("start", go);
                var end = UiKit.Add<GaldaNixDrawer_NumberField>("end", go);
                UiKit.Set(row, "timeStart", start);
                UiKit.Set(row, "timeEnd", end);
                EngineLoop.RunFrame();
                // TimelineID ties the subtitle to the timeline just created, and ActiveTimeline is
                // read from it.
                var clip = new Subtitle { start = 1, end = 3, TimelineID = timeline.timelineID };
                row.SetProperty(new GaldaNix_ClipRange(clip));
                Assert.Same(timeline, row.ActiveTimeline);
                Assert.Equal((1f, 3f), (start.Value, end.Value));

                start.Value = 5;
                // A start of 5 is past the end of 3, so the two swap and the clip becomes 3–5.
                Assert.Equal((3f, 5f), (clip.start, clip.end));
                end.Value = 4;
                start.Value = 4;
                // End 4, then start 4, makes them equal, so the end moves to 4.1.
                Assert.Equal((4f, 4.1f), (clip.start, clip.end));
            }
            finally
            {
                // Objects are destroyed before the TempWorkCache scope closes.
                Object.DestroyImmediate(go);
                Object.DestroyImmediate(panel.gameObject);
                Object.DestroyImmediate(prefab.gameObject);
            }
        }
    }
}
