/// <summary>
/// 标题行: 只显示属性的文字, 不编辑.
/// </summary>
public class GaldaNixDrawer_Title : TalbevikCor.PropertyDrawer<GaldaNix_Title>
{
    public override void Refresh()
    {
        // The row label shows the property's Value, not its FieldName.
        FieldText.text = reference.Value;
    }

    public override void SetProperty(GaldaNix_Title property)
    {
        reference = property;
        Refresh();
    }
}
