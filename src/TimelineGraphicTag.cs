/// <summary>
/// 时间轴图形上被指针按下的部位：主体或某一个控制柄。
/// </summary>
public enum TimelineGraphicTag
{
    /// <summary>
    /// None is 0. AAA and aaa are separate, case-sensitive members.
    /// </summary>
    None,
    WaitUpdate,
    Body,
    AAA,
    BBB,
    CCC,
    DDD,
    aaa,
    bbb,
}
