using Xunit;

public class TimelineTextTests
{
    [Fact]
    public void TimesReadAsMinutesAndSecondsWithHoursOnlyWhenThereAreAny()
    {
        Assert.Equal("01:15", TimelineText.GetTimeString(75f));
        Assert.Equal("01:02:05", TimelineText.GetTimeString(3725.5f, false));
        // The part after the dot counts sixtieths of a second.
        Assert.Equal("00:01.30", TimelineText.GetTimeString(1.5f));
        Assert.Equal("00:00.06", TimelineText.GetTimeString(0.1f));
    }
}
