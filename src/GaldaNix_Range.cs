using System;
using UnityEngine;

/// <summary>
/// 带上下限的数值属性, 画成滑条加数字框. 写入的值先限制在 MinValue..MaxValue 之内.
/// </summary>
public class GaldaNix_Range : Property<float>
{
    public override string PropertyType => "range";

    public float MinValue { get; }

    public float MaxValue { get; }

    public GaldaNix_Range(Func<float> get, Action<float> set, float min, float max)
    {
        MinValue = min;
        MaxValue = max;
        Get = get;
        // Only writes are clamped; with min 0 and max 250, writing 300 stores 250.
        Set = v => set(Mathf.Clamp(v, MinValue, MaxValue));
    }
}
