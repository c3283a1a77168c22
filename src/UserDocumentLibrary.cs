using System.IO;

/// <summary>
/// 本机另存的源文件 (Storage.DocumentRoot/raw, ProjectSaver 另存源文件的目录), 文件以 md5 命名.
/// </summary>
public class UserDocumentLibrary : Md5FileLibrary
{
    public UserDocumentLibrary()
        : base(Path.Combine(Storage.DocumentRoot, ProjectSaver.SourcesFolder))
    {
    }
}
