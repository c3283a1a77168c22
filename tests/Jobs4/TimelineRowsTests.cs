using UnityEngine;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class TimelineRowsTests
    {
        [Fact]
        public void AContentRowIsReusedWhileFreeAndNewRowsGetTheNextIndexAndTheirOwnId()
        {
            using (new TempWorkCache())
            {
                var prefab = Jobs4Kit.ContentRowPrefab();
                var panel = Jobs4Kit.TimelinePanel(prefab);
                try
                {
                    var first = (TimelineContent)UiKit.Call(typeof(TimelineGUIManager), "TryGetTimelineByFreeTime", 1f, 2f);
                    Assert.Equal(0, first.TimelineIndex);
                    Assert.True(first.transform.parent == panel.transform && first.gameObject.activeSelf);
                    Assert.Same(first, UiKit.Call(typeof(TimelineGUIManager), "TryGetTimelineByFreeTime", 1.5f, 3f));

                    var second = TimelineGUIManager.CreateNewTimeline();
                    Assert.Equal(1, second.TimelineIndex);
                    Assert.DoesNotContain(second.timelineID, new[] { 0, first.timelineID });
                    Assert.Same(second, TimelineGUIManager.FindTimeline(second.timelineID));
                    Assert.Equal(2, TimelineGUIManager.GetAllTimeline().Length);

                    UiKit.Call(typeof(TimelineGUIManager), "UnRegisterTimeline", first);
                    Assert.Null(TimelineGUIManager.FindTimeline(first.timelineID));
                }
                finally
                {
                    Object.DestroyImmediate(panel.gameObject);
                    Object.DestroyImmediate(prefab.gameObject);
                }
                Assert.False(TimelineGUIManager.IsReady);
            }
        }
    }
}
