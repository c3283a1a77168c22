using System.IO;

/// <summary>
/// 工程的源文件 (工作缓存的 raw, ProjectSaver 放源文件的目录), 文件以 md5 命名.
/// </summary>
public class UserCacheRawLibrary : Md5FileLibrary
{
    public UserCacheRawLibrary()
        : base(Path.Combine(Vision.MovieDirector.Editor.tempCache, ProjectSaver.SourcesFolder))
    {
    }
}
