using System.IO;
using UnityEngine;

/// <summary>
/// 用户文档里的原始数据 (数据目录下的 Documents/raw), 文件以 md5 命名.
/// </summary>
public class UserDocumentLibrary : Md5FileLibrary
{
    public UserDocumentLibrary()
        : base(Path.Combine(Application.persistentDataPath, "Documents", "raw"))
    {
    }
}
