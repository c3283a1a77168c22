/// <summary>
/// 自动类型时间轴的数据方：时间轴上删除片段时由它删除对应的数据。
/// </summary>
public interface TimelineAutoTypeClipHandler
{
    void Delete(ClipRange clip);
}
