/// <summary>
/// 由若干区域组成的一条时间轴。
/// </summary>
public interface ITimeline
{
    ITimelineField[] Fields { get; }
}
