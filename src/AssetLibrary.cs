using UnityEngine;

/// <summary>
/// 内置素材库的目录 (Resources 里的 Data/BuiltIn/BuiltinLibraries): 每一类内置素材是一个库.
/// </summary>
public class AssetLibrary : ScriptableObject
{
    [SerializeField]
    ScriptableObject[] libraries = new ScriptableObject[0];

    /// <summary>
    /// 第一个类型为 T 的库, 没有时为 null.
    /// </summary>
    public T GetLibrary<T>() where T : ScriptableObject
    {
        foreach (var library in libraries)
        {
            if (library is T t)
            {
                return t;
            }
        }
        return null;
    }
}
