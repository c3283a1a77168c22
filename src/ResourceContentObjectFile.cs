/*
 * Refers to a file by path and records its extension in upper case, so "model.fbx" gives ".FBX".
 * SetFileType replaces the extension exactly as given, without changing its case.
 */
using System.IO;

public class ResourceContentObjectFile : ResourceContentObject
{
    public string ReferenceFile { get; }
    public string Extension { get; private set; }

    public ResourceContentObjectFile(string filename)
    {
        ReferenceFile = filename;
        Extension = Path.GetExtension(filename).ToUpper();
    }

    /// <summary>
    /// 手动设置文件类型
    /// </summary>
    public void SetFileType(string t)
    {
        this.Extension = t;
    }
}
