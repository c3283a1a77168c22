using System;
using System.Globalization;
using MediaInfoLib;

/// <summary>
/// 音频文件的信息：编码名和时长，可存成 json 与音频文件放在一起。
/// </summary>
public class AudioInfo
{
    /// <summary>
    /// 编码名，如 "MPEG Audio"、"PCM"、"AAC"；Ogg 文件记容器名 "Ogg"，对应 AudioType.OGGVORBIS。
    /// </summary>
    public string Codec;
    /// <summary>
    /// 时长，单位 tick（100 纳秒），可直接构造 TimeSpan。
    /// </summary>
    public long Duration;

    public AudioInfo()
    {
    }

    /// <summary>
    /// 从已打开文件的 MediaInfo 读取。
    /// </summary>
    public AudioInfo(MediaInfo mi)
    {
        var container = mi.Get(StreamKind.General, 0, "Format");
        Codec = string.Equals(container, "Ogg", StringComparison.OrdinalIgnoreCase) ? container : mi.Get(StreamKind.Audio, 0, "Format");
        double ms;
        if (double.TryParse(mi.Get(StreamKind.General, 0, "Duration"), NumberStyles.Float, CultureInfo.InvariantCulture, out ms))
        {
            Duration = (long)(ms * TimeSpan.TicksPerMillisecond);
        }
    }
}
