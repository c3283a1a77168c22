/// <summary>
/// 本机资源库 (资源数据库) 里登记的文件.
/// </summary>
public static class LocalResourceManager
{
    /// <summary>
    /// 文件在资源数据库里有登记时为 true, path 为登记的地址 (下载地址或本地路径).
    /// </summary>
    public static bool FileAvailable(string name, out string path)
    {
        path = string.IsNullOrEmpty(name) ? string.Empty : SQLDAO.GetRelativePathOfFile(name);
        return !string.IsNullOrEmpty(path);
    }
}
