/// <summary>
/// 输出视频的格式，小写的名字就是文件的扩展名。
/// </summary>
public enum VideoFormat
{
    Unknow,
    Mp4,
    Mov,
}
