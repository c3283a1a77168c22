/// <summary>
/// Base for loaded content; Source is null unless a subclass reports the origin it came from.
/// </summary>
public class ResourceContent
{
    public virtual ContentSource Source => null;
}
