/*
 * Model content backed by a remote file. It counts as resolved as soon as a file exists under the
 * URL's save name. BeginResolve downloads the file when it is not resolved, reporting progress,
 * and then hands the local file to Importer under the reference title. A failed download sets
 * hasError and removes any partial file.
 */
using System;
using System.Collections;
using System.IO;
using TriLibCore;
using static Vision.MovieDirector.Editor;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// resource content for model
/// </summary>
public class ResourceContentAnimzAsset : ResourceContentObject3D
{
    bool hasError;
    GameObject prefab;
    public GraphicAssetsRequestTelvarel Reference { get => reference; }

    GraphicAssetsRequestTelvarel reference;

    public override GameObject Gameobject => prefab;

    public ResourceContentAnimzAsset(GraphicAssetsRequestTelvarel graphicAssetsRequestTelvarel)
    {
        this.reference = graphicAssetsRequestTelvarel;
        checkLocalFiles();
    }

    private void checkLocalFiles()
    {
        // The save name derived from the URL is the cache key, so an existing file skips the
        // download.
        if (File.Exists(Global.Environment.GetSaveName(this.reference.url)))
        {
            ResolveName = this.reference.title;
            ResolveProgress = 1;
            Resolved = true;
        }
    }

    ResourceContentObjectFile activeContent;
    public override void BeginResolve()
    {
        checkLocalFiles();
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(beginResolve());
    }
    IEnumerator beginResolve()
    {
        string fbxname = Global.Environment.GetSaveName(this.reference.url);
        // Downloads only when no local file exists, then checks again so the download marks the
        // content resolved; a failed download leaves no file and nothing is imported.
        if (!Resolved)
        {
            yield return downloadResolved();
            if (!File.Exists(fbxname))
                yield break;
            activeContent = new ResourceContentObjectFile(fbxname);
        }
        checkLocalFiles();
        // The import runs even when the file was already present locally.
        Importer.ImportFile(fbxname, reference.title, "zip", (Transform)null);
        yield return null;
    }

    private void onerr(IContextualizedError obj)
    {
        Debug.LogError("NOT:" + reference.url);
        hasError = true;
        Debug.LogError(obj.GetInnerException()?.ToString());
    }

    private void onMaterialLoaded(AssetLoaderContext obj)
    {
    }

    private void onLoad(AssetLoaderContext obj)
    {
        Debug.Log("<color=green>Success .</color>");

    }

    IEnumerator downloadResolved()
    {
        string savename = Global.Environment.GetSaveName(reference.url);
        var req = new UnityWebRequest(this.reference.url);
        // The response streams straight into the save-name file.
        req.downloadHandler = new DownloadHandlerFile(savename);
        req.SendWebRequest();
        // Progress runs from 0 to 1 and is updated once per frame.
        while (!req.isDone)
        {
            this.ResolveProgress = req.downloadProgress;
            yield return new WaitForEndOfFrame();
        }
        if (req.isHttpError || req.isNetworkError)
        {
            hasError = true;
            Debug.LogError("NOT:" + reference.url + " " + req.error);
            // Deleting the partial file keeps checkLocalFiles from later treating it as resolved.
            if (File.Exists(savename))
                File.Delete(savename);
        }

    }
}
