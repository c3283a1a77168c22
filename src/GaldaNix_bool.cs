
/// <summary>
/// 开关属性, 画成一个勾选框.
/// </summary>
public class GaldaNix_bool : Property<bool>
{
    public override string PropertyType => "bool";
}
