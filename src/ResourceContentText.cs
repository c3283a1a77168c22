/// <summary>
/// A text content type with no members beyond its base.
/// </summary>
public class ResourceContentText : ResourceContent
{
    public ResourceContentText()
    {
    }
}
