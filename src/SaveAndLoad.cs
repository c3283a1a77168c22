/*
 * Chooses a metadata reader by file extension and returns a description of the save file. That
 * description includes a loader type name, which SaveAndLoad can create by reflection. The static
 * constructor registers ".vscene" and ".vproj". Any other extension falls back to a reader that
 * returns an empty format with a hint. A file without an extension is guessed: a zip counts as
 * ".vscene", anything else as ".vproj".
 */
using Ionic.Zlib;
using LitJson;
using System;
using System.IO;
using UnityEngine;
using TalbevikCor.FileAgent;
using Ionic.Zip;
using System.Collections.Generic;

public abstract class MetaLoader{

    private static MetaLoader fallback;

    private static Dictionary<string,MetaLoader> loaders;
    static MetaLoader()
    {
        loaders = new Dictionary<string, MetaLoader>();
        fallback = new FallbackMetaLoader();
        loaders.Add(".vscene", new VisionSceneLoader.MetaLoader());
        loaders.Add(".vproj",new VisionProjLoader.MetaLoader());
    }
    public static  SaveAndLoadMeta LoadMetaFromFile(string file)
    {
        // A null or empty name returns null, not the fallback meta.
        if (string.IsNullOrEmpty(file)) return null;
        string ext = Path.GetExtension(file);
        if(string.IsNullOrEmpty(ext))
        {
            //这个文件就是不知道格式，暂且判断为可能是场景文件.
            if (ZipFile.IsZipFile(file))
            {
                ext = ".vscene";
            }
            else
            {
                ext = ".vproj";
            }
            Debug.LogError("NOT FORMAT");
        }
        return getLoader(ext).loadMeta(file);
    }

    private static MetaLoader getLoader(string ext)
    {
        // The extension keeps its leading dot and is matched exactly with the dictionary's default
        // comparer, so ".VSCENE" goes to the fallback.
        if(loaders.ContainsKey(ext))
        {
            return loaders[ext];
        }
        TalbevikDebug.LogError("cannot get meta loader,"+ext+" , return default loader");
        return fallback;

    }

    protected abstract SaveAndLoadMeta loadMeta(string file);
    protected static void Error(object msg)
    {
        TalbevikDebug.LogError(msg);
    }
    class FallbackMetaLoader:MetaLoader
    {
        protected override SaveAndLoadMeta loadMeta(string file)
        {
            return new SaveAndLoadMeta()
            {
                Format = "",
                CustomLoader = "",
                Hinted = "Unknow file in '" + file + "'"
            };
        }
    }
}




public class SaveAndLoadMeta
{
    public string Format;
    public string CustomLoader;
    public string Hinted;
}

public class ZippedVsceneMeta : SaveAndLoadMeta
{

}
public static class SaveAndLoad
{
    public static T GetCustomLoader<T>() where T : IProjectLoader
    {
        // T must have a public parameterless constructor, or Activator throws.
        return (T)Activator.CreateInstance(typeof(T));
    }

    public static IProjectLoader GetCustomLoader(SaveAndLoadMeta meta)
    {
        try
        {
            // Any failure returns null instead of throwing: an empty or unknown type name, a
            // failed construction, or a type that is not an IProjectLoader.
            return Activator.CreateInstance(Type.GetType(meta.CustomLoader)) as IProjectLoader;
        }
        catch
        {

        }
        return null;
    }

    public static SaveAndLoadMeta GetMetas(string fileName)
    {
        return MetaLoader.LoadMetaFromFile(fileName);
    }
}
