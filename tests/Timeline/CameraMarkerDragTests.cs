/*
 * Drags a camera keyframe marker along the timeline ruler and checks its on-screen position and
 * its keyframe time. During the drag the marker follows horizontal motion only, and the keyframe
 * keeps its old time. On drag end the time is updated and the config is saved to
 * CameraGroups.json. A drag that would put the keyframe before zero snaps back, and a locked
 * marker does not move.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class CameraMarkerDragTests
{
    /// <summary>
    /// Press at (500, 100) with the position offset by (dx, dy), so each event carries the whole
    /// displacement from the press.
    /// </summary>
    static PointerEventData Drag(float dx, float dy)
    {
        var e = UiKit.Pointer();
        e.pressPosition = new Vector2(500, 100);
        e.position = e.pressPosition + new Vector2(dx, dy);
        return e;
    }

    [Fact]
    public void DraggingACameraMarkerAlongTheRulerRetimesItsKeyframeButNotBeforeZeroOrWhenLocked()
    {
        using (var work = new TempWorkCache())
        {
            var host = new GameObject("timeline camera", typeof(RectTransform));
            var timeline = host.AddComponent<Timeline_Camera>();
            var configType = typeof(Timeline_Camera).GetNestedType("CameraConfigFile", BindingFlags.NonPublic);
            // The config's path is inside the temp cache, which is where the save below is read
            // from.
            var config = Activator.CreateInstance(configType, Path.Combine(work.Dir, "CameraGroups.json"));
            var detail = new Timeline_Camera.FlagsDetail { time = 2, type = CameraFlag.Flash };
            UiKit.Set(config, "flags", new List<Timeline_Camera.FlagsDetail> { detail });
            UiKit.Set(timeline, "m_Config", config);
            var go = new GameObject("marker", typeof(RectTransform));
            go.SetActive(false);
            go.transform.SetParent(host.transform, false);
            var marker = go.AddComponent<Timeline_CameraFlag>();
            // The images go in the order undefine, roam, flash; SetReference with a Flash detail
            // makes the marker report Flash.
            UiKit.Set(marker, "images", new Image[] { UiKit.Add<Image>("undefine", go), UiKit.Add<Image>("roam", go), UiKit.Add<Image>("flash", go) });
            try
            {
                UiKit.Call(marker, "SetReference", detail, timeline);
                Assert.Equal(CameraFlag.Flash, marker.Flag);
                // px is the anchored width of one second, so dx = px is one second.
                var px = Player.Time2AnchoredPosition;
                // x = (time + Offset) * px, here for time 2; y 7 should stay 7 throughout the
                // drag.
                marker.Rect.anchoredPosition = new Vector2((2 + Player.Offset) * px, 7);

                marker.OnBeginDrag(Drag(0, 0));
                marker.OnDrag(Drag(px, 40));
                // A 40-pixel vertical move is ignored, and the marker is one second to the right.
                Assert.Equal(new Vector2((3 + Player.Offset) * px, 7), marker.Rect.anchoredPosition);
                // The keyframe still says 2 until the drag ends.
                Assert.Equal(2f, detail.time);
                marker.OnEndDrag(Drag(px, 40));
                Assert.Equal(3f, detail.time, 3);
                // Ending the drag writes the config, and the JSON holds time 3.
                Assert.Contains("\"time\":3", File.ReadAllText(Path.Combine(work.Dir, "CameraGroups.json")));

                // 拖到 0 之前: 回到按下的位置
                marker.OnBeginDrag(Drag(0, 0));
                // Ten seconds left of 3 would be -7.
                marker.OnDrag(Drag(-10 * px, 0));
                marker.OnEndDrag(Drag(-10 * px, 0));
                // The marker is back at 3 and the time is unchanged.
                Assert.Equal((3 + Player.Offset) * px, marker.Rect.anchoredPosition.x, 2);
                Assert.Equal(3f, detail.time, 3);

                // 初始位置锁定: 拖不动
                UiKit.Call(marker, "SetLock", true);
                marker.OnBeginDrag(Drag(0, 0));
                marker.OnDrag(Drag(px, 0));
                marker.OnEndDrag(Drag(px, 0));
                Assert.Equal(3f, detail.time, 3);
                Assert.Equal((3 + Player.Offset) * px, marker.Rect.anchoredPosition.x, 2);
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(host);
            }
        }
    }
}
