/// <summary>
/// 时间轴上占据一段时间的区域。
/// </summary>
public interface ITimelineField
{
    /// <summary>
    /// 时间 t 是否落在这个区域里。
    /// </summary>
    bool RoleIn(float t);
}
