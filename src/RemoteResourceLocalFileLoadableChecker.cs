/*
 * Tracks whether a panel clip's remote asset exists as a non-empty local file, and downloads it on
 * request. Status is recomputed from disk unless a download is running, every change fires
 * onStateStatusChanged, and the badge is refreshed after each recheck. A download runs through a
 * UnityWebRequest with a custom file handler while a coroutine feeds its progress to the badge,
 * and disabling the object aborts it. Init must run first, since the other methods use the clip
 * and badge it sets up.
 */
using TalbevikCor.Unity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;

[RequireComponent(typeof(EvravelAssetPanelClip))]
public class RemoteResourceLocalFileLoadableChecker : MonoBehaviour
{
    // 可单独使用这个模块，来进行资源加载准备
    [HideInInspector] public UnityAssetStatusEvent onStateStatusChanged = new UnityAssetStatusEvent();
    RemoteAssetStatus m_status = RemoteAssetStatus.unknow;
    private EvravelAssetPanelClip com;
    RemoteResourceDownloadableDot gui;

    public RemoteAssetStatus Status
    {
        get => m_status;
        protected set
        {
            // The event fires only on a real change, so setting the same status twice notifies
            // once.
            if (m_status != value)
            {
                m_status = value;
                onStateStatusChanged.Invoke(value);
            }
        }
    }
  
    internal void Init()
    {
        if (!com)
        {
            com = GetComponent<EvravelAssetPanelClip>();
        }

        // 初始化gui状态展示组件
        if (gui == null)
        {
            // The badge is instantiated as a child from the named 'downloadableDot' prefab and
            // starts with no loading state and no preview button shown.
            GameObject ps = Global.Data.GetNamedAssets<GameObject>("downloadableDot");
            gui = Instantiate(ps, transform).GetComponent<RemoteResourceDownloadableDot>(); ;
            gui.name = ".downloadableGui";
            gui.SetLoading(false);
            gui.SetPreviewButton(false);
        }

    }

    public void UpdateAssetStatus()
    {
        checkAndReloadLocalFileStatus();
    }

    public bool CheckAssetStatusAndGetReadyLocalFile()
    {
        // Returns true only when the file is already on disk. If this call starts a download, the
        // status is Downloading and the result is false, so callers must ask again later.
        checkAndReloadLocalFileStatus();
        downloadFileIfNotDownloaded();
        return Status == RemoteAssetStatus.Ready;
    }

    private void FileDownloadFailure()
    {
        Status = RemoteAssetStatus.NotDownloaded;

        checkAndReloadLocalFileStatus();
    }

    private void FileDownloadFinished()
    {
        Status = RemoteAssetStatus.Ready;

        // After being set to Ready, the status is checked against disk again, so a missing or
        // empty target file with a URL falls back to NotDownloaded.
        checkAndReloadLocalFileStatus();
    }

    private void checkAndReloadLocalFileStatus()
    {
        UpdateStatus();
        UpdateGUIByStatus();
    }

    private void UpdateGUIByStatus()
    {
        gui.SetLoading(this.Status == RemoteAssetStatus.Downloading);
        // The state bar stays visible for every status except Ready, including None.
        gui.DownloadStateBar(!(this.Status == RemoteAssetStatus.Ready));
    }

    private void downloadFileIfNotDownloaded()
    {
        if (this.Status == RemoteAssetStatus.NotDownloaded)
        {
            string url = com.loadedAssetInfo.url;
            string saveto = com.GetLocalFileName();
            if (string.IsNullOrEmpty(saveto))
            {
                Debug.LogError("Cannot save it to an empty Filename");
                return;
            }

            GetReadyFile(saveto, url);

        }
    }

    private void UpdateStatus()
    {
        // if it's downloading, let it go
        if (Status == RemoteAssetStatus.Downloading)
            return;

        string fileName = com.GetLocalFileName();
        if (string.IsNullOrEmpty(fileName))
        {
            Status = RemoteAssetStatus.None;
            return;
        }

        Global.Environment.CheckFolderFor(fileName);

        FileInfo localFile = new FileInfo(fileName);
        // A zero-length file counts as absent, so an empty file left at the path is treated like a
        // missing one.
        if (localFile.Exists && localFile.Length > 0)
        {
            this.Status = RemoteAssetStatus.Ready;
            return;
        }
        
        // Without a local file, a URL makes the asset downloadable; with neither, the status is
        // None.
        if (!string.IsNullOrEmpty(com?.loadedAssetInfo?.url))
        {
            Status = RemoteAssetStatus.NotDownloaded;
            return;
        }
        this.Status = RemoteAssetStatus.None;
        return;
    }
    private void OnDisable()
    {
        // Leaving the object disabled aborts an unfinished download quietly, with no failure box,
        // sets the status back from the disk and stops the progress coroutine.
        if (downloadRequest != null && !downloadRequest.isDone)
        {
            UnityWebRequest aborted = downloadRequest;
            // Clearing the field before Abort makes the completion handler see a different request
            // and return early, which is why no failure box appears.
            downloadRequest = null;
            aborted.Abort();
            downloader.Clear();
            downloader.Dispose();
            FileDownloadFailure();
        }
        if (syncUIProcess != null) {
            CoroutineHelper.Kill(syncUIProcess);
        }
        syncUIProcess = null;
    }


    private void GetReadyFile(string saveto, string url)
    {
        Status = RemoteAssetStatus.Downloading;
        gui.SetLoading(true);
        downloadRequest = new UnityWebRequest();
        downloadRequest.url = url;
        downloader = new DownloadHandlerTelvarelFile(downloadRequest);
        if (com?.loadedAssetInfo != null )
            downloader.SetDownloadSize(com.loadedAssetInfo.size);
        downloadRequest.downloadHandler = downloader;
        UnityWebRequestAsyncOperation ao = downloadRequest.SendWebRequest();
        syncProgressIfItDownloading(ao);
        ao.completed += (_ao) =>
        {
            // Completions of requests that are no longer the current one, whether aborted or
            // replaced, are ignored.
            if (((UnityWebRequestAsyncOperation)_ao).webRequest != downloadRequest)
                return;
            if (!downloader.skip && !string.IsNullOrEmpty(downloadRequest.error))
            {
                loadObjectError(downloadRequest.error);
                TalbevikCor.Win32.MessageBox.ShowTopMost(downloadRequest.error, "下载失败了");
                FileDownloadFailure();
                return;
            }
            // Paths are compared in full form. If the handler already wrote to the target the
            // download is done; otherwise its file is copied over.
            saveto = new FileInfo(saveto).FullName;
            string temp = new FileInfo(downloader.LocalFile).FullName;
            if (string.Equals(saveto, temp))
            {
                FileDownloadFinished();
            }
            else
            {
                if (File.Exists(saveto))
                    File.Delete(saveto);
                try
                {
                    Storage.Copy(temp, saveto, true);
                }
                catch (Exception e)
                {
                    TalbevikDebug.LogException(e);
                    // A failed copy is only logged; the recheck after FileDownloadFinished then
                    // decides the status from what is actually at the target.
                    TalbevikDebug.LogError("Unable move " + temp + " to " + saveto);
                }
                FileDownloadFinished();
            }
        };
    }

    IEnumerator syncUIProcess;

    private void syncProgressIfItDownloading(UnityWebRequestAsyncOperation ao)
    {
        syncUIProcess = TalbevikCor.Unity.CoroutineHelper.PushCoroutine(syncDownloadProgress(ao));
    }

    IEnumerator syncDownloadProgress(UnityWebRequestAsyncOperation ao)
    {
        // Skips one frame first; the loop then ends by itself once the status leaves Downloading,
        // and the handle is cleared.
        yield return null;
        while (this.Status == RemoteAssetStatus.Downloading)
        {
            gui.SetProgress(ao.progress);
            yield return new WaitForEndOfFrame();
        }
        syncUIProcess = null;
    }

    private void loadObjectError(string error)
    {
        this.Status = RemoteAssetStatus.NotDownloaded;
        TalbevikDebug.LogError(error);
    }

    UnityWebRequest downloadRequest;
    DownloadHandlerTelvarelFile downloader;
    internal void UpdatePreviewState(TelvarelAssetInfo asset, Action callback)
    {
        string videoThumb = asset?.profile?.preview;

        // The preview button is shown only when the asset profile has a preview value, and
        // clicking it runs the action ActivePreview returns.
        bool result = !string.IsNullOrEmpty(videoThumb);
        gui.SetPreviewButton(result);
        if (result)
        {

            gui.previewButtonClick = VisionGlobalCanvas.ActivePreview(asset, videoThumb, callback);
        }
    }
}
