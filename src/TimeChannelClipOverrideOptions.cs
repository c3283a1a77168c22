/// <summary>
/// 片段放到已被占用的时间上时，如何处理前后相邻的片段。
/// </summary>
public enum TimeChannelClipOverrideOptions
{
    /// <summary>
    /// None is 0, the default value of an unset field.
    /// </summary>
    None,
    Free,
    NextFirst,
    PriorFirst,
    CurrentFirst,
    BothNextPriorKeepSafe,
    ForceAndKeepSize,
}
