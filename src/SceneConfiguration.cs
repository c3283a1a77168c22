/*
 * Describes a level's scene for saving as JSON: its name, file path, type, and the asset bundle
 * bytes as Base64 in RawData. The bundle constructor embeds the file's bytes and registers the
 * object with the editor cache. The file-name constructor reads saved JSON and hands the result to
 * the last level-art editor. GetPrefab lazily loads the bundle and caches its first GameObject.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using Vision.MovieDirector;
using static UnityEngine.WorkCache;

/// <summary>
/// 关卡的配置信息
/// 文件由文件列表来管理
/// </summary>
[Serializable]
public class SceneConfiguration : VisionFileJsonSerialized
{
    const string _TYPE_ASSETBUNDLE = "assetsbundle";

    [XmlElement]
    public string SceneName
    {
        get;
        set;
    }

    [XmlElement]
    public string SceneFile
    {
        get;
        set;
    }

    [XmlElement]
    public string SceneType
    {
        get;
        set;
    }

    [XmlElement]
    public string RawData
    {
        get;
        set;
    }

    /// <summary>
    /// Runtime cache of the loaded prefab, kept out of the JSON.
    /// </summary>
    [LitJson.IgnoreAttribute]
    object sceneobj;

    /// <summary>
    /// The file at abcontent.FileName must exist, because its bytes are read immediately.
    /// </summary>
    public SceneConfiguration(ResourceContentSceneLocalPureAB abcontent)
    {
        preinit();

        SceneName = abcontent.FileName;
        SceneFile = abcontent.FileName;
        SceneType = _TYPE_ASSETBUNDLE;

        RawData = Convert.ToBase64String(File.ReadAllBytes(abcontent.FileName));

        Editor.cache.Root.Add(this);
    }

    public SceneConfiguration()
    {

    }

    public SceneConfiguration(string fileName)
    {
        preinit();

        ReadFile(fileName);

        Editor3D_LevelArt.lastEditor?.Deploy(this);
    }

    void preinit()
    {
        Name = "levelart";
        Extension = ".json";
    }

    [LitJson.IgnoreAttribute]
    public override bool MarkAsDirty => false;


    #region VisionFile
    public override void ReadFile(string filename)
    {
        string initJson = File.ReadAllText(filename);

        onReadFromJson(initJson);
    }

    public override List<string> ListDependence()
    {
        List<string> res = new List<string>();

        res.Add(SceneFile);

        return res;
    }

    /// <summary>
    /// LitJson builds a temporary object whose four fields are copied over. preinit is applied
    /// again so Name and Extension keep their fixed values.
    /// </summary>
    protected override void onReadFromJson(string json)
    {
        var nobj = LitJson.JsonMapper.ToObject<SceneConfiguration>(json);

        preinit();

        SceneName = nobj.SceneName;
        SceneFile = nobj.SceneFile;
        SceneType = nobj.SceneType;
        RawData = nobj.RawData;
    }


    /// <summary>
    /// Any existing file at Path is deleted before the JSON is written.
    /// </summary>
    public override void Flush(SaveWorkCacheAsync saveWorkCacheAsync = null)
    {
        var scontent = VisionHelper.ToJson(this, false);

        if (File.Exists(Path))
        {
            File.Delete(Path);
        }

        File.WriteAllText(Path, scontent);
    }

    #endregion

    internal GameObject GetPrefab()
    {

        // Only the asset bundle type loads anything; other types return the cached value, which
        // starts out null.
        switch (SceneType)
        {
            case _TYPE_ASSETBUNDLE:
                {
                    CheckBundleRootObject();
                }
                break;
        }

        return sceneobj as GameObject;
    }

    /// <summary>
    /// A cached GameObject short-circuits loading. A file on disk wins over RawData. Invalid Base64
    /// is logged and leaves memory null, which ends in "Unable Load Scene".
    /// </summary>
    private void CheckBundleRootObject()
    {
        if (sceneobj != null && sceneobj is GameObject)
        {
            return;
        }

        byte[] memory = null;

        if (File.Exists(SceneFile))
        {
            memory = File.ReadAllBytes(SceneFile);
        }
        else if (!string.IsNullOrEmpty(RawData))
        {
            try
            {
                memory = Convert.FromBase64String(RawData);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        if (memory != null && memory.Length > 0)
        {
            var ab = AssetBundle.LoadFromMemory(memory);

            var assets = ab.LoadAllAssets<GameObject>();
            sceneobj = assets[0];

            // Unload(false) frees the bundle's data but keeps the loaded prefab alive.
            ab.Unload(false);
        }
        else
        {
            Debug.LogError("Unable Load Scene");
        }
    }
}
