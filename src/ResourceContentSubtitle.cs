/// <summary>
/// A subtitle content type with only an empty constructor.
/// </summary>
public class ResourceContentSubtitle
{
    public ResourceContentSubtitle()
    {
    }
}
