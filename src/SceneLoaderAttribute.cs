/*
 * Tags scene loader classes and also acts as their registry. The first GetLoader call scans the
 * assembly that defines ThreeDSceneLoader, creates one instance for each tagged concrete loader,
 * and caches the instances by source type.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

/// <summary>
/// 标在 ThreeDSceneLoader 的子类上, 说明它读哪种场景文件. GetLoader 按类型找到对应的读取器.
/// </summary>
[AttributeUsage(AttributeTargets.Class, Inherited = false)]
public class SceneLoaderAttribute : Attribute
{
    /// <summary>
    /// Built on first lookup and null until then.
    /// </summary>
    private static Dictionary<SceneSourceType, ThreeDSceneLoader> loaders;

    public SceneSourceType Type { get; }

    public SceneLoaderAttribute(SceneSourceType type)
    {
        Type = type;
    }

    /// <summary>
    /// 读 type 类型文件的读取器; 没有这种读取器时返回 null. 第一次调用时在本程序集里查找所有标了本特性的读取器.
    /// </summary>
    public static ThreeDSceneLoader GetLoader(SceneSourceType type)
    {
        if (loaders == null)
        {
            loaders = new Dictionary<SceneSourceType, ThreeDSceneLoader>();
            foreach (var t in typeof(ThreeDSceneLoader).Assembly.GetTypes())
            {
                if (t.IsAbstract || !typeof(ThreeDSceneLoader).IsAssignableFrom(t))
                    continue;
                var attribute = t.GetCustomAttribute<SceneLoaderAttribute>();
                // If two loaders claim the same type, the first one found wins and the others are
                // ignored.
                if (attribute != null && !loaders.ContainsKey(attribute.Type))
                    loaders.Add(attribute.Type, (ThreeDSceneLoader)Activator.CreateInstance(t));
            }
        }
        loaders.TryGetValue(type, out var loader);
        return loader;
    }
}
