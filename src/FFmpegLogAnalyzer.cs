using System.Globalization;
using System.Text.RegularExpressions;

/// <summary>
/// 读取转码程序输出到 stderr 的日志行：输入的总时长和转码进度，单位秒。
/// </summary>
public static class FFmpegLogAnalyzer
{
    // "  Duration: 00:01:23.45, start: 0.000000, bitrate: 128 kb/s"
    static readonly Regex duration = new Regex(@"Duration:\s*(\d+):(\d{2}):(\d{2}(?:\.\d+)?)");
    // "size=     256kB time=00:00:12.34 bitrate= 170.2kbits/s speed=24.6x"
    static readonly Regex codecTime = new Regex(@"time=\s*(\d+):(\d{2}):(\d{2}(?:\.\d+)?)");

    /// <summary>
    /// 进度行中已转码到的时间。
    /// </summary>
    public static bool tryReadCodecTime(string line, out float seconds)
    {
        return tryRead(codecTime, line, out seconds);
    }

    /// <summary>
    /// 输入信息中的总时长；时长为 N/A 时读不到。
    /// </summary>
    public static bool tryReadDuration(string line, out float seconds)
    {
        return tryRead(duration, line, out seconds);
    }

    static bool tryRead(Regex regex, string line, out float seconds)
    {
        // seconds is 0 whenever false is returned.
        seconds = 0;
        if (string.IsNullOrEmpty(line))
        {
            return false;
        }
        var m = regex.Match(line);
        if (!m.Success)
        {
            return false;
        }
        // E.g. "00:01:23.45" gives 0*3600 + 1*60 + 23.45 = 83.45 seconds, and hours may have more
        // than two digits. The invariant culture keeps '.' as the decimal point in any locale.
        seconds = int.Parse(m.Groups[1].Value) * 3600
            + int.Parse(m.Groups[2].Value) * 60
            + float.Parse(m.Groups[3].Value, CultureInfo.InvariantCulture);
        return true;
    }
}
