using System.IO;
using UnityEngine;

/// <summary>
/// 用户缓存里的原始数据 (数据目录下的 Cache/raw), 文件以 md5 命名.
/// </summary>
public class UserCacheRawLibrary : Md5FileLibrary
{
    public UserCacheRawLibrary()
        : base(Path.Combine(Application.persistentDataPath, "Cache", "raw"))
    {
    }
}
