/// <summary>
/// A title row of the properties panel: shows FieldName and edits nothing.
/// </summary>
public class GaldaNix_Title : Property<string>
{
    public override string PropertyType => "title";

    public GaldaNix_Title()
    {
        Get = () => FieldName;
    }
}
