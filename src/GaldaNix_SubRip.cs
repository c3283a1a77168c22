/// <summary>
/// Int property carrying only the type key 'subtitle'.
/// </summary>
public class GaldaNix_SubRip : Property<int>
{
    public override string PropertyType => "subtitle";
}
