/*
 * Checks how a Channel works out the free space between its ChannelItem clips, and which clips
 * Join accepts. Clip places a clip by the anchored x and width of its RectTransform under a given
 * parent. A frame is run before the assertions so the components have started and the clips under
 * the track are linked to its channel.
 */
using New;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class TimelineChannelTests
{
    static ChannelItem Clip(GameObject parent, float x, float width)
    {
        var go = new GameObject("clip", typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        var rt = (RectTransform)go.transform;
        rt.anchoredPosition = new Vector2(x, 0);
        rt.sizeDelta = new Vector2(width, 10);
        return go.AddComponent<ChannelItem>();
    }

    [Fact]
    public void ATrackFindsTheFreeGapBetweenTheClipsItStartedWith()
    {
        var track = new GameObject("track", typeof(RectTransform));
        var channel = track.AddComponent<Channel>();
        var a = Clip(track, 0, 10);
        var b = Clip(track, 20, 10);
        EngineLoop.RunFrame();
        try
        {
            Assert.Same(channel, a.Channel);
            // The clips cover 0..10 and 20..30, so x = 15 lies in the gap 10..20. x = 25 is inside
            // b and fails, unless b is passed as the clip to ignore, which leaves the space right
            // of a open to infinity.
            Assert.True(channel.GetFreeRange(15, null, out float left, out float right));
            Assert.Equal(10f, left);
            Assert.Equal(20f, right);
            Assert.False(channel.GetFreeRange(25, null, out left, out right));
            Assert.True(channel.GetFreeRange(25, b, out left, out right));
            Assert.Equal(float.PositiveInfinity, right);
        }
        finally { Object.DestroyImmediate(track); }
    }

    [Fact]
    public void AClipDroppedOntoAnotherStaysOutButOneInAFreeGapJoins()
    {
        var track = new GameObject("track", typeof(RectTransform));
        var channel = track.AddComponent<Channel>();
        Clip(track, 0, 10);
        var other = new GameObject("other track", typeof(RectTransform));
        var overlapping = Clip(other, 5, 10);
        var clear = Clip(other, 12, 10);
        EngineLoop.RunFrame();
        try
        {
            // overlapping spans 5..15 and would cover the track's 0..10 clip, so Join leaves it
            // out. clear spans 12..22, so it joins and is reparented under the track.
            UiKit.Call(channel, "Join", overlapping);
            Assert.Null(overlapping.Channel);
            UiKit.Call(channel, "Join", clear);
            Assert.Same(channel, clear.Channel);
            Assert.Same(track.transform, clear.transform.parent);
        }
        finally { Object.DestroyImmediate(track); Object.DestroyImmediate(other); }
    }
}
