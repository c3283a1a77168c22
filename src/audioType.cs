/// <summary>
/// 输出音频的格式。
/// </summary>
public enum audioType
{
    mp3,
    wav,
}
