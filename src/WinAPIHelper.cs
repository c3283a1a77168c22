using System;
using System.IO;
using System.Text;

/// <summary>
/// 文件的唯一编号.
/// </summary>
public static class WinAPIHelper
{
    /// <summary>
    /// 同一个文件 (无论写成相对路径还是绝对路径, 分隔符如何) 得到同一个 64 位编号 (完整路径的 FNV-1a 散列).
    /// </summary>
    public static ulong GetUnipueFileID(string path)
    {
        string full = Path.GetFullPath(path).Replace('\\', '/');
        if (Path.DirectorySeparatorChar == '\\')
            full = full.ToLowerInvariant();
        ulong hash = 14695981039346656037UL;
        foreach (var b in Encoding.UTF8.GetBytes(full))
        {
            hash ^= b;
            hash *= 1099511628211UL;
        }
        return hash;
    }
}
