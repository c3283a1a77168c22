/// <summary>
/// Int property carrying only the type key 'subtitleeditor'.
/// </summary>
public class GaldaNix_Subtitle : Property<int>
{
    public override string PropertyType => "subtitleeditor";
}
