using Xunit;

public class TimeChannelTests
{
    // a at 3–5, b at 6–8: a gap of 1 s between them.
    private static TimeChannel Channel(out TimeChannelClip a, out TimeChannelClip b)
    {
        var channel = new TimeChannel();
        a = new TimeChannelClip { Offset = 3, Length = 2 };
        b = new TimeChannelClip { Offset = 1, Length = 2 };
        channel.AddClip(a);
        channel.AddClip(b);
        return channel;
    }

    [Fact]
    public void AClipTooLongForTheGapIsRefusedUnlessNextFirstPullsThePriorBack()
    {
        var channel = Channel(out var a, out var b);
        Assert.False(channel.AddClip(new TimeChannelClip { Length = 2 }, 5.5f, TimeChannelClipOverrideOptions.None));
        Assert.Equal(2, channel.Count);

        var c = new TimeChannelClip { Length = 2 };
        Assert.True(channel.AddClip(c, 5.5f, TimeChannelClipOverrideOptions.NextFirst));
        Assert.Equal(3, channel.Count);
        Assert.Equal(2f, a.Start);
        Assert.Equal(4f, c.Start);
        Assert.Equal(6f, b.Start);
    }
}
