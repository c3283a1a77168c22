/*
 * Resolves a 3D model from a model market request into a loaded prefab through a chain of
 * coroutines. The constructor downloads the model's info file and parses it into objectInfo. It
 * then queries the dependency service for the main bundle and for each dependency bundle, sets
 * main and NeedsToResolved, and finally sets detailResolveFinished. BeginResolve waits for that
 * flag and downloads each bundle file, or reuses it from disk. It loads the dependencies before
 * the main bundle, takes the main bundle's first GameObject as the prefab, and updates
 * ResolveProgress and ResolveName as it goes. The thumbnail is fetched separately and cached in
 * tex.
 */
using TalbevikCor.Unity;
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using UnityEngine;
using UnityEngine.Networking;
using static Vision.MovieDirector.Editor;

/// <summary>
/// 通过模模型市场解析出来的3D模型
/// </summary>
internal class ResourceContentObject3DGraphicAssetsRequest : ResourceContentObject3D
{
    private GraphicAssetsRequest requet;
    private Texture2D tex;
    private GameObject prefab;
    private UnityEngine.Object[] references;
    /// <summary>
    /// Set true on each exit path of downloadDetails and resolve, whether the step succeeded or
    /// failed; beginResolve polls it before doing anything.
    /// </summary>
    private bool detailResolveFinished;

    public override GameObject Gameobject => prefab;

    public VisionObjectInfoFile objectInfo { get; private set; }
    private FileRequestItem main { get; set; }
    private FileRequestItem[] NeedsToResolved { get; set; }

    private struct Dependency
    {
        public string type { get; set; }
        public string name { get; set; }
    }

    /// <summary>
    /// 异步更新缩略图
    /// </summary>
    public override void UpdateDetailAsync(Action<string, Texture> callback)
    {
        // A texture that is already loaded goes straight to the callback. Otherwise the callback
        // runs when updateTexAsync ends, with tex still unset if the download failed.
        if (tex)
        {
            callback?.Invoke(requet.title, tex);
        }
        else
        {
            CoroutineHelper.PushCoroutine(updateTexAsync(() =>
            {
                callback?.Invoke(requet.title, tex);
            }));
        }
    }

    public override void BeginResolve()
    {
        CoroutineHelper.PushCoroutine(beginResolve());
    }

    public static string DependencyURL => ServerAddress.Resource("http://www.model-market.example/client/resource/fsvs-model/dependency");

    private IEnumerator beginResolve()
    {
        // Waits frame by frame until the detail chain has finished, so that the dependency list is
        // known.
        while (!detailResolveFinished)
        {
            yield return new WaitForEndOfFrame();
        }

        // A null list means a step of the detail chain failed or returned no list, and the object
        // is marked as a load error.
        if (NeedsToResolved == null)
        {
            ResolveProgress = 0;
            ResolveName = "<color=red>加载出错</color>";
            Resolved = false;
            yield break;
        }

        int length = NeedsToResolved.Length;
        // The main bundle counts as one extra step. With 2 dependencies count is 3, so after the
        // first is done and the second is half loaded, progress is 1/3 + 0.5/3 = 0.5.
        int count = length + 1;
        int done = 0;
        var updateProgress = new Action<float>((p) =>
        {
            ResolveProgress = done * 1f / count + p / count;
        });

        for (int i = 0; i < length; i++)
        {
            var item = NeedsToResolved[i];
            ResolveName = item.name;

            yield return Resolve(item, updateProgress, (bundle) => {
                // done increases whenever Resolve calls back, even with a null bundle, so a failed
                // dependency still advances progress and does not stop the main bundle from
                // loading.
                done++;
            });
        }

        ResolveName = main.name;
        AssetBundle mainBundle = null;

        // The main bundle is loaded last, after its dependencies, and it is the only bundle kept.
        yield return Resolve(main, updateProgress, (bundle) => {
            mainBundle = bundle;
        });

        if (mainBundle)
        {
            // The prefab is the first GameObject in the main bundle, and all of the bundle's
            // GameObjects are kept in references.
            references = mainBundle.LoadAllAssets<GameObject>();
            prefab = references[0] as GameObject;
            ResolveProgress = 1f;
            ResolveName = "已加载";
            Resolved = true;
        }
        else
        {
            ResolveProgress = 0;
            ResolveName = "<color=red>加载出错</color>";
            Resolved = false;
        }
        
        detailResolveFinished = true;
    }

    /// <summary>
    /// Gets one bundle. If Resource reports it already loaded, that bundle is returned. Otherwise
    /// the file is downloaded to its save name, unless it already exists there, and the bundle is
    /// loaded from that local file. Progress uses the first half of the range for the download and
    /// the second half for loading, or the whole range when the file was already on disk.
    /// </summary>
    private IEnumerator Resolve(FileRequestItem item, Action<float> callProgress, Action<AssetBundle> callback)
    {
        if (!Resource.AlreadyLoad(item.name, out var bundle))
        {
            string saveName = Global.Environment.GetSaveName(item.url);
            float rr = 1f;
            if (!File.Exists(saveName))
            {
                var req = new UnityWebRequest(item.url);
                req.downloadHandler = new DownloadHandlerFile(saveName);
                var ao = req.SendWebRequest();

                rr = 0.5f;
                while (!ao.isDone)
                {
                    float p = ao.progress;
                    callProgress?.Invoke(p * 0.5f);
                    yield return new WaitForEndOfFrame();
                }
                // On a download error the partial file is deleted so that a later attempt
                // downloads it again, and the callback receives null.
                if (!string.IsNullOrEmpty(req.error))
                {
                    req.Dispose();
                    File.Delete(saveName);
                    callback?.Invoke(null);
                    yield break;
                }
            }

            UnityWebRequest loadfileRequest = UnityWebRequestAssetBundle.GetAssetBundle(saveName);
            var ao2 = loadfileRequest.SendWebRequest();

            while (!ao2.isDone)
            {
                // With rr at 0.5 this maps load progress p to 0.5 + 0.5p. With rr at 1, where
                // nothing was downloaded, it is just p.
                callProgress?.Invoke((ao2.progress * rr - rr + 1f));
                yield return new WaitForEndOfFrame();
            }

            var loadBundle = DownloadHandlerAssetBundle.GetContent(loadfileRequest);
            callback?.Invoke(loadBundle);
        }
        else
        {
            callback?.Invoke(bundle);
            callProgress?.Invoke(1f);
        }

    }

    /// <summary>
    /// Asks the dependency service twice, once for the main bundle and once for all dependency
    /// bundles, each time passing a JSON list in the query string. The first entry of the first
    /// reply becomes main, and the second reply's list becomes NeedsToResolved.
    /// </summary>
    private IEnumerator resolve()
    {
        yield return null;
        detailResolveFinished = false;
        string bundleName = objectInfo.bundleName;
        var main = new Dependency
        {
            type = "bundle",
            name = objectInfo.bundleName
        };
        var requestMain = new UnityWebRequest(DependencyURL + "?list=" + VisionHelper.ToJson(new Dependency[] { main }, false));
        var downloadHadnlerMain = requestMain.downloadHandler = new DownloadHandlerBuffer();
        yield return requestMain.SendWebRequest();
        if (!string.IsNullOrEmpty(requestMain.error))
        {
            detailResolveFinished = true;
            yield break;
        }
        var rr = LitJson.JsonMapper.ToObject<FileRequestResponse>(downloadHadnlerMain.text);
        // A missing or empty main entry ends the chain with NeedsToResolved left unset.
        if (rr.list == null || rr.list.Length == 0)
        {
            detailResolveFinished = true;
            yield break;
        }

        this.main = rr.list[0];

        // Builds one bundle request entry for each dependency name in the info file.
        Dependency[] needs = new Dependency[this.objectInfo.dependBundleNames.Length];
        for (int i = 0; i < needs.Length; i++)
        {
            needs[i] = new Dependency { type = "bundle", name = this.objectInfo.dependBundleNames[i] };
        }
        var request = new UnityWebRequest(DependencyURL + "?list=" + VisionHelper.ToJson(needs, false));
        var downloadHadnlerBuffer = request.downloadHandler = new DownloadHandlerBuffer();
        yield return request.SendWebRequest();
        if (!string.IsNullOrEmpty(request.error))
        {
            detailResolveFinished = true;
            yield break;
        }

        var req = LitJson.JsonMapper.ToObject<FileRequestResponse>(downloadHadnlerBuffer.text);

        NeedsToResolved = req.list;

        detailResolveFinished = true;
    }

    /// <summary>
    /// Downloads the thumbnail to its save name if it is not already on disk, then loads it as a
    /// texture from that local file.
    /// </summary>
    private IEnumerator updateTexAsync(Action callback)
    {
        //从云中检索文件
        yield return null;
        string url = requet.thumbnail;

        string fileName = Global.Environment.GetSaveName(url);
        if (!File.Exists(fileName))
        {
            UnityWebRequest sendImageRequest = new UnityWebRequest(url);
            sendImageRequest.downloadHandler = new DownloadHandlerFile(fileName);
            yield return sendImageRequest.SendWebRequest();
            if (!string.IsNullOrEmpty(sendImageRequest.error))
            {
                sendImageRequest.Dispose();
                File.Delete(fileName);
                callback?.Invoke();
                yield break;
            }
        }

        UnityWebRequest req = UnityWebRequestTexture.GetTexture(fileName);

        yield return req.SendWebRequest();

        tex = DownloadHandlerTexture.GetContent(req);

        callback?.Invoke();
    }

    /// <summary>
    /// The detail download starts as soon as the object is built, and BeginResolve can be called at
    /// any time after that because it waits for the result.
    /// </summary>
    public ResourceContentObject3DGraphicAssetsRequest(GraphicAssetsRequest req)
    {
        this.ResolveName = "未加载";
        this.requet = req;
        CoroutineHelper.PushCoroutine(downloadDetails());
    }

    private IEnumerator downloadDetails()
    {
        yield return null;
        //从云中检索文件
        string url = requet.url;

        // The info file is stored under its save name, and an existing file is read without a new
        // download.
        string fileName = Global.Environment.GetSaveName(url);
        if (!File.Exists(fileName))
        {
            UnityWebRequest sendImageRequest = new UnityWebRequest(url);
            sendImageRequest.downloadHandler = new DownloadHandlerFile(fileName);
            yield return sendImageRequest.SendWebRequest();
            if (!string.IsNullOrEmpty(sendImageRequest.error))
            {
                sendImageRequest.Dispose();
                File.Delete(fileName);
                detailResolveFinished = true;
                yield break;
            }
        }

        string fileText = File.ReadAllText(fileName);
        this.objectInfo = LitJson.JsonMapper.ToObject<VisionObjectInfoFile>(fileText);
        yield return resolve();
    }

    public override string ToString()
    {
        // Serialises the request this object was built from as JSON.
        return VisionHelper.ToJson(requet, false);
    }
}
