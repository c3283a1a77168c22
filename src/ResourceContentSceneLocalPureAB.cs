/*
 * Scene content read straight from an asset bundle path. CreateFromFile only builds an instance
 * when the file exists and returns null otherwise, and Destroy removes the loaded scene object if
 * there is one.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// 直接根据AB包来加载素材 -> 典型私有
/// </summary>
public class ResourceContentSceneLocalPureAB : ResourceContentScene
{
    private Transform root;         //加载的场景默认的父物体

    private string referenceFile;

    private ResourceContentSceneLocalPureAB(string assetsbundle)
    {
        FileName = referenceFile = assetsbundle;
    }

    public override void Destroy()
    {
        if (Scene)
            GameObject.Destroy(Scene);
    }

    public static ResourceContentSceneLocalPureAB CreateFromFile(string bundleName)
    {
        if (File.Exists(bundleName))
        {
            return new ResourceContentSceneLocalPureAB(bundleName);
        }
        return null;
    }
}
