using System.Collections.Generic;
using System.IO;

/// <summary>
/// 按 md5 找文件的库. 有目录的库里, 文件以自己的 md5 命名 (如 raw/AB12.bin 的 md5 是 AB12), Refresh 重新扫描目录;
/// 不在库里的文件, GetMD5 计算它内容的 md5 (同 CryptographyUtil.GetMD5).
/// </summary>
public abstract class Md5FileLibrary
{
    readonly string folder;
    protected Dictionary<string, string> md5ToFile = new Dictionary<string, string>();

    protected Md5FileLibrary(string folder)
    {
        this.folder = folder;
    }

    public void Refresh()
    {
        if (folder == null) return;
        md5ToFile.Clear();
        if (!Directory.Exists(folder)) return;
        foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
        {
            md5ToFile[Path.GetFileNameWithoutExtension(file)] = Path.GetFullPath(file);
        }
    }

    public bool ContainsMd5(string md5)
    {
        return md5 != null && md5ToFile.ContainsKey(md5);
    }

    public string GetFilePath(string md5)
    {
        return ContainsMd5(md5) ? md5ToFile[md5] : string.Empty;
    }

    public bool containsFile(string filePath)
    {
        return filePath != null && md5ToFile.ContainsValue(Path.GetFullPath(filePath));
    }

    public string GetMD5(string filePath)
    {
        // no file (a text in a font that no file gave): no md5
        if (filePath == null) return string.Empty;
        string full = Path.GetFullPath(filePath);
        foreach (var pair in md5ToFile)
        {
            if (string.Equals(pair.Value, full))
                return pair.Key;
        }
        return CryptographyUtil.GetMD5(full);
    }
}
