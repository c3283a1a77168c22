/// <summary>
/// 时间线通道上可拖动的一个键。
/// </summary>
public interface ITimelineChannelKey
{
}
