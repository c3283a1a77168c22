using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class TimelineScrollTests
{
    [Fact]
    public void TheTimelineScrollsOnlyLeftAndNoFurtherThanTheMoviesEnd()
    {
        EditorMainKit.PrepareProject();
        var oldLength = Player.CaptureMaxLength;
        var offset = new GameObject("offset").AddComponent<TimelineGUIOffset>();
        // Starts at 1, so an offset of 0 or below can only come from the listener.
        float heard = 1;
        offset.OffsetChanged.AddListener(v => heard = v);
        try
        {
            Player.CaptureMaxLength = 600;
            // The movie length in pixels less the visible track, which is the screen width minus
            // 252.
            var limit = 600 * Player.Time2Pixel - (Screen.width - 252);
            // The clamp at the end is only tested if the movie is wider than the track.
            Assert.True(limit > 0);

            offset.Offset = -100;
            Assert.Equal(-100f, heard);
            // Offsets only go left; positive values become 0.
            offset.Offset = 50;
            Assert.Equal(0f, offset.Offset);
            // Past the end, the offset is held at -limit and the listener hears the held value.
            offset.Offset = -limit - 500;
            Assert.Equal(-limit, offset.Offset, 3);
            Assert.Equal(-limit, heard, 3);
        }
        finally
        {
            Player.CaptureMaxLength = oldLength;
            Object.DestroyImmediate(offset.gameObject);
        }
    }

    [Fact]
    public void ThePlayheadStaysOnTheVisibleTrackAndReportsHowFarItWasPushedPast()
    {
        var head = UiKit.Add<TimelineFrameGUI>("playhead");
        float left = 0, right = 0;
        // RichX reports a push past the left end, and RichXMax one past the right end.
        head.RichX = v => left = v;
        head.RichXMax = v => right = v;
        var track = Screen.width - 252;

        // Pushed 32 px past the right end, 32 is reported and the head stays at the end.
        head.SetPosition(track + 32);
        Assert.Equal(32f, right);
        Assert.Equal(track, head.GetPosition());
        // A push left is reported as a positive 15, and the head stays at 0.
        head.SetPosition(-15);
        Assert.Equal(15f, left);
        Assert.Equal(0f, head.GetPosition());
        Object.DestroyImmediate(head.gameObject);
    }
}
