/*
 * Static helpers that fetch remote resources with UnityWebRequest: text into a callback, images
 * cached on disk under the path from Global.Environment.GetSaveName, generic files through a
 * coroutine, and an image download that drives the DownloaderGUI progress panel. DownloadOrReload
 * first writes the file to disk, then calls itself again after a short delay, so the second pass
 * finds the file and loads it. DownloadFileAsync shares the fileInDownloading map, so a second
 * caller for the same target waits for the first request instead of starting another.
 * AsyncDownloadImage hands back an abort delegate that hides the panel, aborts the request and
 * stops the progress coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;

public class DownloadCenter
{
    /// <summary>
    /// Keyed by target file path; an entry lives from just before the request is sent until after
    /// the MD5 check, so concurrent DownloadFileAsync calls for the same path can find it and wait
    /// on it.
    /// </summary>
    private static Dictionary<string, UnityWebRequest> fileInDownloading = new Dictionary<string, UnityWebRequest>();

    public static void DownloadText(string url, Action<string> callback)
    {
        var webreq = new UnityWebRequest(url);
        webreq.downloadHandler = new DownloadHandlerBuffer();
        // The callback runs only on success; on an HTTP or network error the error and URL are
        // logged and the callback is never invoked.
        webreq.SendWebRequest().completed += (obj) =>
        {
            if (webreq.isHttpError || webreq.isNetworkError)
            {
                Debug.LogError(webreq.error);
                Debug.LogError(webreq.url);
                return;
            }

            callback?.Invoke(webreq.downloadHandler.text);
        };
    }

    public static void DownloadOrReload(string url, Action<Texture> callback)
    {
        string filename = Global.Environment.GetSaveName(url);
        // When the cached file is missing, this call only downloads it; the image is loaded by the
        // recursive call once the file exists.
        if (!System.IO.File.Exists(filename))
        {
            Action recall = () => { DownloadOrReload(url, callback); };
            var request = new UnityWebRequest(url)
            {
                downloadHandler = new DownloadHandlerFile(filename)

            };
            request.SendWebRequest().completed += ao =>
            {
                if (request.isHttpError || request.isNetworkError)
                {
                    Debug.LogError(request.error);
                    Debug.LogError(request.url);
                    request.Dispose();
                    // A failed request can leave a partial file behind; deleting it keeps the next
                    // call from loading it as if it were cached.
                    if (System.IO.File.Exists(filename))
                    {
                        System.IO.File.Delete(filename);
                    }
                    return;
                }
                // Retries through recall after 0.1 seconds instead of loading here, so the load
                // branch below handles the new file.
                TalbevikCor.Unity.CoroutineHelper.DoInLater(recall, 0.1f);
            };
            return;
        }

        // The first delegate argument reports success; only then is the texture passed on,
        // otherwise the failure is logged and the callback is not called.
        Vision.MovieDirector.Editor.Temp.DownloadImageAsync(filename, (d, t) =>
        {
            if (d)
            {
                callback?.Invoke(t);
            }
            else
            {
                Debug.LogError("error load img from " + filename);
            }
        });
    }


    internal static IEnumerator DownloadFileAsync(string url, string filename)
    {

        // Another coroutine is already fetching this file: poll once per frame until its request
        // is done, then finish without downloading again.
        if (fileInDownloading.ContainsKey(filename))
        {
            var dict = fileInDownloading[filename];
            while (!dict.isDone)
            {
                yield return new WaitForEndOfFrame();
            }
            yield break;
        }
        if (System.IO.File.Exists(filename))
        {
            System.IO.File.Delete(filename);
        }


        var request = new UnityWebRequest(url);
        fileInDownloading.Add(filename, request);
        // Data goes to a .tmp sibling first and is renamed to the final name only when
        // request.error is empty, so an interrupted transfer never occupies the real path.
        var tmpName = filename + ".tmp";
        request.downloadHandler = new DownloadHandlerFile(tmpName);

        yield return request.SendWebRequest();

        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.LogError("Download " + url + " Error = " + request.error);
        }
        else
        {
            System.IO.File.Move(tmpName, filename);
        }

        // Runs whether or not the download succeeded.
        Vision.MovieDirector.Editor.AssetDatabase.CurrentScene.CheckMD5ForFile(filename);

        // Removing the entry last means waiting callers resume only after the move and the MD5
        // check.
        fileInDownloading.Remove(filename);
    }



    private static void DisableDownloadGui()
    {
        DownloaderGUI.DisableGUI();
    }

    private static void EnableDownloadGui()
    {
        DownloaderGUI.SetTitle("下载中..");
        DownloaderGUI.EnableGUI();
    }

    /// <summary>
    /// The out abort delegate is usable as soon as this returns; it hides the panel, aborts the
    /// request and kills the progress coroutine.
    /// </summary>
    public static void AsyncDownloadImage(string url, Action<VisionImageData> callback, out Action abort)
    {
        EnableDownloadGui();
        DownloaderGUI.SetText("下载:" + url);
        string saveName = Global.Environment.GetSaveName(url);
        UnityWebRequest request = new UnityWebRequest();
        request.url = url;
        request.downloadHandler = new DownloadHandlerFile(saveName);
        var ao = request.SendWebRequest();
        var cor = TalbevikCor.Unity.CoroutineHelper.PushCoroutine(UpdateDownloaderProgress(request, ao));

        abort = () =>
        {
            DisableDownloadGui();
            request.Abort();
            TalbevikCor.Unity.CoroutineHelper.Kill(cor);
        };
        ao.completed += (sao) =>
        {
            DisableDownloadGui();
            // Success needs both completion and an empty error string; the saved file is then
            // wrapped by GraphicSystemManager.CreateFrom using its file name.
            if (sao.isDone && string.IsNullOrEmpty(request.error))
            {
                VisionImageData visionImageData = GraphicSystemManager.CreateFrom(saveName, System.IO.Path.GetFileName(saveName));
                callback.Invoke(visionImageData);
            }
            else
            {
                Debug.LogError("Error download . " + url);
            }



        };
    }

    /// <summary>
    /// Writes ao.progress as a percentage with one decimal, e.g. 0.437 shows 43.7%, and moves the
    /// slider once per frame until the request is done.
    /// </summary>
    private static IEnumerator UpdateDownloaderProgress(UnityWebRequest request, UnityWebRequestAsyncOperation ao)
    {
        while (!request.isDone)
        {
            DownloaderGUI.SetText("下载中:" + (ao.progress * 100).ToString("0.0") + "%");
            DownloaderGUI.SetProgress(ao.progress);
            yield return new WaitForEndOfFrame();
        }

        yield return null;
    }
}
