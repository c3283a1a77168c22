/*
 * Factory that builds VirtualPropertiesProvider instances from a type name or an animation clip.
 */
using System;
using System.Reflection;

public class DynamicPropertiesProvider
{
    /// <summary>
    /// Resolves className in the given assembly, defaulting to the entry assembly; returns null
    /// when that assembly is null or the type is missing.
    /// </summary>
    internal static IPropertiesProvider Create(string className, Assembly assembly = null)
    {
        if (assembly == null)
        {
            assembly = Assembly.GetEntryAssembly();
        }
        Type type = assembly?.GetType(className);
        if (type == null)
        {
            return null;
        }
        return new VirtualPropertiesProvider(type);
    }

    internal static IPropertiesProvider Create(I3DAnimationClip anim)
    {
        return new VirtualPropertiesProvider(anim);
    }
}
