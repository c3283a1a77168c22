/// <summary>
/// 用户范围的滑条行: 滑条从 MinValue 到 MaxValue, 数字框可以写入范围以外的值 (滑条停在端点, 不把端点写回).
/// </summary>
public class GaldaNixDrawer_UserRange : GaldaNixDrawer_SliderRow<GaldaNix_UserRange>
{
    protected override float MinValue => reference.MinValue;

    protected override float MaxValue => reference.MaxValue;
}
