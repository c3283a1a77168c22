/// <summary>
/// 带上下限的数值行: 滑条的范围是属性的 MinValue..MaxValue (属性已把值限制在范围内).
/// </summary>
public class GaldaNixDrawer_Range : GaldaNixDrawer_SliderRow<GaldaNix_Range>
{
    protected override float MinValue => reference.MinValue;

    protected override float MaxValue => reference.MaxValue;
}
