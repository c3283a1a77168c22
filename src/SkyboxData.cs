/*
 * Wraps one skybox: a SkyboxInfo whose AssetsBundleData holds a base64 asset bundle, a thumbnail,
 * and the first material of that bundle once loaded. The constructors strip the base64 strings so
 * only metadata stays in memory; LoadSkyboxAsync later tries the in-memory info, then a .vskf file
 * on disk or a download, and hands the material to the callback. CreateFrom caches URL-based
 * instances in a static map. The class is Obsolete with error set, so any reference to it from
 * other code fails to compile.
 */
using TalbevikCor.Unity;
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

[System.Obsolete("不在使用此类存储天空盒子的数据", true)]
public class SkyboxData
{
    public SkyboxInfo SkyInfo { get; private set; }
    public bool isloading { get; private set; }
    public float LoadingProgress { get; private set; }

    protected string ReferenceFile { get; private set; }
    public Texture2D Thumbnail { get; private set; }

    /// <summary>
    /// Unity's Material bool conversion is false when unassigned or destroyed.
    /// </summary>
    public bool Loaded => _skybox;
    Material _skybox { get; set; }
    public Material Skybox
    {
        get
        {
            if (!Loaded)
            {
               // Synchronous load from ReferenceFile, reached only when no material is held yet.
               _skybox = LoadSkybox();
            }
            return _skybox;
        }
    }

    [Obsolete("using  AssetsUtility.LoadDefaultSkyboxMaterial instead")]
    public static SkyboxData Default { get; internal set; }

    [Obsolete("不再使用,因为此方法耗费资源比较多")]
    public SkyboxData(string fileName, Texture2D t2d)
    {
        Thumbnail = t2d;
        ReferenceFile = fileName;
        // The bundle text is cleared after parsing; Skybox re-reads the file when the material is
        // needed.
        var dt = File.ReadAllText(ReferenceFile);
        SkyInfo = JsonMapper.ToObject<SkyboxInfo>(dt);
        SkyInfo.AssetsBundleData = string.Empty;
    }

    public void SetThumbnailData(byte[] data)
    {
        // LoadImage resizes the 1x1 placeholder to the decoded image.
        Thumbnail = new Texture2D(1, 1);
        Thumbnail.LoadImage(data);
    }


    /// <summary>
    /// Wraps a material that is already loaded, so progress starts at 1 and the info carries fixed
    /// names instead of file data.
    /// </summary>
    internal SkyboxData(Material skyMat, Texture2D t)
    {
        _skybox = skyMat;
        this.Thumbnail = t;
        SkyInfo = new SkyboxInfo
        {
            AssetsBundleData = string.Empty,
            ThumbnailData = string.Empty,
            fileName = "__BUILDIN_DATA_SKYBOX_MAT_DEFAULT",
            Name = "默认"
        };
        LoadingProgress = 1;
    }
    #region create from Request
    [Obsolete("Using Async instead.")]
    internal void config(byte[] data, GraphicAssetsRequest request)
    {
        // Unload(false) frees the bundle but keeps the loaded materials alive; the raw bytes are
        // kept as base64 in SkyInfo.
        var sourceData = AssetBundle.LoadFromMemory(data);
        var res = sourceData.LoadAllAssets<Material>();
        sourceData.Unload(false);
        this._skybox = res != null ? res[0] : null;
        SkyInfo.AssetsBundleData = Convert.ToBase64String(data);
    }
    #endregion

    /// <summary>
    /// Instances keyed by request URL, so every request for a URL shares one object and the first
    /// request's title wins.
    /// </summary>
    private static Dictionary<string, SkyboxData> maponline = new Dictionary<string, SkyboxData>();

    public SkyboxData(string fullName, SkyboxInfo skyinf)
    {
        ReferenceFile = fullName;
        SkyInfo = skyinf;
        // Clearing the parameter affects only the local; the caller's SkyboxInfo is the object
        // stored in SkyInfo, and the two clears below empty its strings for the caller too.
        skyinf = null;
        var t2dString = SkyInfo.ThumbnailData;

        SkyInfo.AssetsBundleData = string.Empty;
        SkyInfo.ThumbnailData = string.Empty;

        isloading = false;
        LoadingProgress = 0;
        if (!string.IsNullOrEmpty(t2dString))
        {
            var data = System.Convert.FromBase64String(t2dString);
            var t2d = new Texture2D(1, 1);
            t2d.LoadImage(data);
            if (t2d.width > 250)// 原图尺寸超过250     根据以前的处理方式，本地图标如果过大，会降低UI的刷新频率。
            {
                t2d = new Texture2D(1, 1);
                t2d.LoadImage(ThumbnailTools.GetByteArrayThumbnailData(data, 240, ThumbnailTools.Format.PNG));
            }

            Thumbnail = GameObject.Instantiate<Texture2D>(t2d);
            GameObject.Destroy(t2d);
        }
    }

    public SkyboxData()
    {
    }

    internal static SkyboxData CreateFrom(GraphicAssetsRequest request)
    {
        if (!maponline.ContainsKey(request.url))
        {
            var sd = new SkyboxData()
            {
                isloading = false,
                LoadingProgress = 0,
                ReferenceFile = request.url,
                Thumbnail = null,
                SkyInfo = new SkyboxInfo()
                {
                    AssetsBundleData = string.Empty,
                    ThumbnailData = string.Empty,
                    fileName = string.Empty,
                    Name = request.title
                }
            };

            maponline.Add(request.url, sd);
        }

        return maponline[request.url];
    }

    /// <summary>
    /// Needs at least one material in the bundle; index 0 throws on an empty result.
    /// </summary>
    private Material LoadSkybox()
    {
        var _dataInfo = File.ReadAllText(ReferenceFile);
        SkyInfo = JsonMapper.ToObject<SkyboxInfo>(_dataInfo);
        var AssetBundleData = System.Convert.FromBase64String(SkyInfo.AssetsBundleData);

        var sourceData = AssetBundle.LoadFromMemory(AssetBundleData);
        var _materials_ = sourceData.LoadAllAssets<Material>();
        sourceData.Unload(false);
        return _materials_[0];
    }

    public void LoadSkyboxAsync(System.Action<Material> callback)
    {

        // A loaded material reaches the callback synchronously, before this method returns.
        if (Loaded)
        {
            callback.Invoke(_skybox);
            return;
        }
        CoroutineHelper.PushCoroutine(AsyncLoadSkybox(callback));
    }

    IEnumerator AsyncLoadSkybox(System.Action<Material> callback)
    {
        // A second call while loading waits for the first load to finish, then invokes its
        // callback with the same result.
        if (isloading)
        {
            while (isloading)
            {
                yield return null;
            }
            callback.Invoke(_skybox);
            yield break;
        }
        isloading = true;
        // Each source runs only while no material is set, in the order info, FTP, bundle file,
        // network; the FTP and network steps only wait one frame. If all fail, the callback still
        // runs with no material.
        if (!_skybox)
        {
            yield return TryFromInfo();
        }
        if (!_skybox)
        {
            yield return TryFromFtp();
        }
        if (!_skybox)
        {
            yield return TryFromBundle();
        }
        if (!_skybox)
        {
            yield return TryFromNetwork();
        }
        if (!_skybox)
        {
            Debug.LogError("Unable load skybox from skybox data.");
        }
        callback.Invoke(_skybox);
        isloading = false;
    }

    IEnumerator TryFromNetwork()
    {
        yield return null;
    }

    IEnumerator TryFromBundle()
    {
        LoadingProgress = 0;
        byte[] AssetBundleData = null;
        string loadFileName = ReferenceFile;
        //获取来自文件的数据
        if (ReferenceFile.EndsWith("pskinf"))
        {
            // A .pskinf reference is swapped for a .vskf name; here only f.Name is used, so the
            // result has no directory, while GetSkyInfo builds the same name from FullName.
            System.IO.FileInfo f = new System.IO.FileInfo(ReferenceFile);
            var loadName = VisionHelper.RemoveExtension(f.Name) + ".vskf";
            loadFileName = loadName;
        }
        var fileReady = false;
        // A missing file is fetched through RemoteResourceManager; its callback supplies the local
        // path and releases the wait below.
        if (!File.Exists(loadFileName))
        {
            RemoteResourceManager.DownloadToLocalAsync(SQLDAO.GetRelativePathOfFile(new System.IO.FileInfo(loadFileName).Name), (fullName) =>
            {
                loadFileName = fullName;
                fileReady = true;
            });
        }
        else {
            fileReady = true;
        }
        // Nothing but that callback ends this wait, so isloading stays true until it runs.
        while (!fileReady) // 等待具体天空数据文件
        {
            yield return new WaitForEndOfFrame();
        }
        // 异步获取fsv中的enty数据
        var getDataTask = Task.Run(() =>
        {
            // Task.Run puts the file read, JSON parse and base64 decode on the thread pool, off
            // the main thread; only System.IO and LitJson calls happen inside.
            if (string.IsNullOrEmpty(loadFileName))
            {
                return null;
            }
            var dataString = File.ReadAllText(loadFileName);
            if (string.IsNullOrEmpty(dataString))
            {
                // An empty file is deleted so the next attempt sees it missing and downloads it
                // again.
                File.Delete(loadFileName);
                return null;
            }
            return System.Convert.FromBase64String(JsonMapper.ToObject<SkyboxInfo>(dataString).AssetsBundleData);
        });
        while (!getDataTask.IsCompleted)
        {
            yield return new WaitForEndOfFrame();
        }
        // Result rethrows a failure from the task wrapped in AggregateException.
        AssetBundleData = getDataTask.Result;
        if (AssetBundleData == null)
        {
            LoadingProgress = 0f;
            Debug.LogError("无法加载：" + SkyInfo?.Name);
            yield break;
        }
        // The progress steps from 0.55 to 1 only mark stages; they are not measured.
        LoadingProgress = 0.55f;
        var req = AssetBundle.LoadFromMemoryAsync(AssetBundleData);
        LoadingProgress = 0.65f;
        yield return req;
        LoadingProgress = 0.75f;
        var sourceData = req.assetBundle;
        LoadingProgress = 0.85f;
        //加载所有材质
        var _materials_ = sourceData.LoadAllAssets<Material>();
        LoadingProgress = 0.95f;
        _skybox = _materials_[0];
        yield return new WaitForEndOfFrame();
        LoadingProgress = 1f;
        sourceData.Unload(false);
    }

    IEnumerator TryFromFtp()
    {
        yield return null;
    }

    IEnumerator TryFromInfo()
    {
        // Only non-empty in-memory bundle data is used; the file-based constructors empty it, so
        // those instances fall through to TryFromBundle.
        var abd = SkyInfo.AssetsBundleData;

        if (!string.IsNullOrEmpty(abd))
        {
            var AssetBundleData = System.Convert.FromBase64String(abd);
            if (AssetBundleData != null)
            {
                var req = AssetBundle.LoadFromMemoryAsync(AssetBundleData);
                yield return req;
                var sourceData = req.assetBundle;
                var _materials_ = sourceData?.LoadAllAssets<Material>();
                if (_materials_ != null && _materials_.Length > 0)
                {
                    _skybox = _materials_[0];
                }
                // Null bundle is skipped here as in the line above.
                sourceData?.Unload(false);
            }
            else
            {
                Debug.LogWarning("fsv file not contains data.01");
            }
        }
    }

    public override string ToString()
    {
        // Reads the whole file on every call and throws if ReferenceFile is missing.
        return System.Convert.ToBase64String(File.ReadAllBytes(ReferenceFile));
    }

    [Obsolete("不在从此处创建skyboxdata")]
    internal SkyboxInfo GetSkyInfo()
    {
        // sk is the same object as SkyInfo, so filling its bundle data below changes SkyInfo too.
        SkyboxInfo sk = SkyInfo;
        if (string.IsNullOrEmpty(sk.AssetsBundleData))
        {

            byte[] AssetBundleData = null;
            var loadFileName = ReferenceFile;
            if (ReferenceFile.EndsWith("pskinf"))
            {
                System.IO.FileInfo f = new System.IO.FileInfo(ReferenceFile);
                var loadName = VisionHelper.RemoveExtension(f.FullName) + ".vskf";
                loadFileName = loadName;
            }

            if (!File.Exists(loadFileName))
            {
                return null;
            }

            var dataString = File.ReadAllText(loadFileName);
            // Decoding and re-encoding the base64 yields the same text, and throws on malformed
            // input.
            AssetBundleData = System.Convert.FromBase64String(JsonMapper.ToObject<SkyboxInfo>(dataString).AssetsBundleData);
            sk.AssetsBundleData = Convert.ToBase64String(AssetBundleData);
        }
        return sk;
    }

    internal static SkyboxData CreateFrom(SkyboxInfo skyBox)
    {
        // ReferenceFile is a fixed placeholder name, so loading depends on skyBox.AssetsBundleData
        // being filled for TryFromInfo.
        var sd = new SkyboxData()
        {
            isloading = false,
            LoadingProgress = 0,

            ReferenceFile = "_from_fsv_compress_entry",
            SkyInfo = skyBox,
            Thumbnail = null,
            _skybox = null
        };

        return sd;
    }

    /// <summary>
    /// Only fileName is set; the other info fields stay null.
    /// </summary>
    internal SkyboxInfo BuildInfoShell()
    {
        return new SkyboxInfo()
        {
            fileName = this.ReferenceFile
        };
    }
}

public class SkyboxInfo
{
    public string fileName { get; set; }
    public string Name { get; set; }
    public string ThumbnailData { get; set; }
    public string AssetsBundleData { get; set; }

    public SkyboxInfo Clone()
    {
        return new SkyboxInfo()
        {
            fileName = fileName,
            Name = Name,
            ThumbnailData = ThumbnailData,
            AssetsBundleData = AssetsBundleData
        };
    }

    /// <summary>
    /// Same as Clone but with AssetsBundleData emptied, so the copy carries no bundle text.
    /// </summary>
    public SkyboxInfo CloneWake()
    {
        return new SkyboxInfo()
        {
            fileName = fileName,
            Name = Name,
            ThumbnailData = ThumbnailData,
            AssetsBundleData = string.Empty
        };
    }
}
