// Stand-in for MediaInfoLib's StreamKind (the MediaInfo C# binding): which stream a Get reads.
namespace MediaInfoLib
{
    public enum StreamKind
    {
        General,
        Video,
        Audio,
        Text,
        Other,
        Image,
        Menu,
    }
}
