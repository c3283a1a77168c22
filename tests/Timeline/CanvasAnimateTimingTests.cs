using Xunit;

public class CanvasAnimateTimingTests
{
    private class Failing : ICanvasAnimate
    {
        public float Seeked = float.NaN;
        protected override void SeekRelative(float relativeTime)
        {
            Seeked = relativeTime;
            throw new System.InvalidOperationException("no target");
        }
    }

    [Fact]
    public void SpeedStretchesTheClipOnTheTimelineAndSeekTakesTimeFromItsStart()
    {
        var clip = new Failing { StartTime = 10f, Length = 2f };
        Assert.Equal(0.5f, clip.SetSpeed(0.5f));
        Assert.Equal(4f, clip.Duration);
        Assert.Equal(14f, clip.End);
        Assert.True(clip.TimeInterest(10f) && clip.TimeInterest(14f));
        Assert.False(clip.TimeInterest(14.01f));

        // A seek that fails inside a clip is logged, not thrown.
        clip.Seek(11.5f);
        Assert.Equal(1.5f, clip.Seeked);

        // The slowest speed kept is 0.005, so Duration never divides by zero.
        Assert.Equal(0.005f, clip.SetSpeed(0.001f));
    }
}
