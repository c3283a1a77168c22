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

    [Fact]
    public void AClipInsertedAtATimeStartsThereAndTheLaterClipsStayWhereTheyWere()
    {
        var channel = Channel(out var a, out var b);
        var c = new TimeChannelClip { Length = 0.5f };
        Assert.True(channel.AddClip(c, 5.2f, TimeChannelClipOverrideOptions.None));
        Assert.Equal(5.2f, c.Start, 3);
        Assert.Equal(6f, b.Start, 3);

        // with the last clip gone, a clip after the new last one goes at its time
        Assert.True(channel.RemoveClip(b));
        var d = new TimeChannelClip { Length = 1 };
        Assert.True(channel.AddClip(d, 7, TimeChannelClipOverrideOptions.None));
        Assert.Equal(7f, d.Start, 3);
        Assert.Equal(3, channel.Count);
    }

    [Fact]
    public void NextFirstPullsBackSeveralEarlierGapsOrIsRefusedLeavingThemAsTheyWere()
    {
        // a at 1–2, x at 3–5, b at 6–8: gaps of 1 s before each
        var channel = new TimeChannel();
        var a = new TimeChannelClip { Offset = 1, Length = 1 };
        var x = new TimeChannelClip { Offset = 1, Length = 2 };
        var b = new TimeChannelClip { Offset = 1, Length = 2 };
        channel.AddClip(a);
        channel.AddClip(x);
        channel.AddClip(b);

        // 5 s is 4 s more than the gap before b, and the earlier gaps hold only 2
        Assert.False(channel.AddClip(new TimeChannelClip { Length = 5 }, 5.5f, TimeChannelClipOverrideOptions.NextFirst));
        Assert.Equal(new[] { 1f, 3f, 6f }, new[] { a.Start, x.Start, b.Start });

        // 3 s takes the gaps before x and before a
        var c = new TimeChannelClip { Length = 3 };
        Assert.True(channel.AddClip(c, 5.5f, TimeChannelClipOverrideOptions.NextFirst));
        Assert.Equal(new[] { 0f, 1f, 3f, 6f }, new[] { a.Start, x.Start, c.Start, b.Start });
    }
}
