using TMPro;

/// <summary>
/// Text property. Built on a TMP text it edits that text; otherwise Get/Set (or the kept value)
/// are used.
/// </summary>
public class GaldaNix_Text : Property<string>
{
    public override string PropertyType => "text";

    public GaldaNix_Text()
    {
    }

    public GaldaNix_Text(TMP_Text txt)
    {
        Get = () => txt.text;
        Set = (value) => txt.text = value;
    }
}
