using System.IO;

/// <summary>
/// 编辑器内存里的依赖库: 没有目录, 只有登记过的文件和原始数据链接; 同一 md5 以最近登记的为准.
/// </summary>
public class MemoryDependencyLibrary : Md5FileLibrary
{
    public MemoryDependencyLibrary()
        : base(null)
    {
    }

    /// <summary>
    /// 按文件内容的 md5 登记文件.
    /// </summary>
    public void Record(string filePath)
    {
        if (filePath != null) md5ToFile[GetMD5(filePath)] = Path.GetFullPath(filePath);
    }

    internal void UpdateNew(VisionRawDataLink link)
    {
        md5ToFile[link.md5 ?? string.Empty] = link.originFileName;
    }
}
