using System;

/// <summary>
/// 滑条属性, 滑条的范围由用户在面板上调整 (MinValue..MaxValue 只是滑条的初始范围, 不限制写入的值).
/// </summary>
public class GaldaNix_UserRange : Property<float>
{
    public override string PropertyType => "userrange";

    /// <summary>
    /// These defaults give a 0.1 to 10 slider when the creator sets no range.
    /// </summary>
    public float MinValue { get; set; } = 0.1f;

    public float MaxValue { get; set; } = 10f;

    public GaldaNix_UserRange(Func<float> get, Action<float> set)
    {
        Get = get;
        Set = set;
    }
}
