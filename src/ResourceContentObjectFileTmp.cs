/// <summary>
/// A file content subclass that adds nothing to its base class.
/// </summary>
public class ResourceContentObjectFileTmp : ResourceContentObjectFile
{
    public ResourceContentObjectFileTmp(string filename) : base(filename)
    {
    }
}
