/*
 * Checks FFmpegLogParam: a log line splits at commas into pieces, each split at its first
 * separator into a trimmed name and value. A piece without the separator keeps only its name, and
 * an empty line gives no params.
 */
using FFMPEG.Helper;
using Xunit;

public class FFmpegLogParamTests
{
    [Fact]
    public void AnFFmpegLogLineSplitsIntoTrimmedNamesAndValues()
    {
        var ps = FFmpegLogParam.ConvertToParams("Duration: 00:00:05.00, start: 0.000000, bitrate: 320 kb/s");
        Assert.Equal(3, ps.Length);
        Assert.Equal("Duration", ps[0].propertyName);
        Assert.Equal("00:00:05.00", ps[0].value);
        Assert.Equal("bitrate", ps[2].propertyName);
        Assert.Equal("320 kb/s", ps[2].value);
    }

    [Fact]
    public void APieceWithoutSeparatorIsANameOnlyAndAnEmptyLineGivesNoParams()
    {
        var p = FFmpegLogParam.CreateFromString("  Stream #0:0 ", "=");
        Assert.Equal("Stream #0:0", p.propertyName);
        Assert.Null(p.value);
        Assert.Empty(FFmpegLogParam.ConvertToParams(""));
    }
}
