/*
 * GetType checks the concurrent cache first, then Type.GetType, then scans every loaded assembly.
 * Only found types are cached, under the exact name that was asked for.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;

/// <summary>
/// 按名称找类型 (全名或短名), 在所有已加载的程序集里查找; 结果缓存, 可在工作线程预先查找.
/// </summary>
public static class ReflectionManager
{
    private static readonly ConcurrentDictionary<string, Type> types = new ConcurrentDictionary<string, Type>();

    /// <summary>
    /// 找不到时返回 null (不缓存, 之后加载的程序集还能找到).
    /// </summary>
    public static Type GetType(string typeName)
    {
        if (string.IsNullOrEmpty(typeName))
            return null;
        if (types.TryGetValue(typeName, out var cached))
            return cached;
        // Type.GetType handles assembly-qualified names and types in the calling or core assembly;
        // the scan covers the rest.
        var type = Type.GetType(typeName) ?? find(typeName);
        if (type != null)
            types[typeName] = type;
        return type;
    }

    private static Type find(string typeName)
    {
        foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
        {
            Type[] all;
            try
            {
                all = assembly.GetTypes();
            }
            catch (System.Reflection.ReflectionTypeLoadException e)
            {
                // An assembly that fails to load some types still offers the types that did load.
                all = e.Types.Where(t => t != null).ToArray();
            }
            // Within one assembly a full-name match beats a short-name match, but assembly order
            // decides between assemblies.
            var type = all.FirstOrDefault(t => t.FullName == typeName) ?? all.FirstOrDefault(t => t.Name == typeName);
            if (type != null)
                return type;
        }
        return null;
    }
}
