/// <summary>
/// Float property; the number field clamps input to MinValue..MaxValue.
/// </summary>
public class GaldaNix_float : Property<float>
{
    public override string PropertyType => "float";

    public float MinValue { get; set; } = float.MinValue;

    public float MaxValue { get; set; } = float.MaxValue;
}
