/// <summary>
/// Float property for light height, with type key 'lightheight'.
/// </summary>
public class GaldaNix_LightHeight : Property<float>
{
    public override string PropertyType => "lightheight";
}
