/// <summary>
/// 一条字幕：一段时间（秒）和其中显示的文字。index 是保存时按时间顺序重排的序号，从 1 开始。
/// </summary>
public class Subtitle : ClipRange
{
    public int index;
    public string content;

    /// <summary>
    /// 从 srt 文件的一段生成，srt 的时间单位是毫秒。
    /// </summary>
    public static Subtitle CreateFrom(SRT.SrtParagraph paragraph)
    {
        return new Subtitle
        {
            start = paragraph.StartTime / 1000f,
            end = paragraph.EndTime / 1000f,
            content = paragraph.Text,
        };
    }
}
