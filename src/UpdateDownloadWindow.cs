/*
 * Downloads the update installer to a fixed file under Storage.DocumentRoot, showing the
 * percentage and megabytes in the title and slider every frame, then asks whether to install.
 * Choosing yes starts the downloaded file and kills the current process; choosing no hides the
 * upgrade window. The coroutine and request are kept in fields so that cancelDownload can stop and
 * abort them.
 */
using TalbevikCor.Win32;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

 
public class UpdateDownloadWindow : MonoBehaviour
{
    [SerializeField]
    private Button cancel;
    [SerializeField]
    private Text title;
    [SerializeField]
    Slider progress;

    Coroutine couroutine;
    UnityWebRequest request;
    private void Start()
    {
        progress.value = 0;
        cancel.onClick.AddListener(cancelDownload);


    }

    public void BeginDownload(string url)
    {
        progress.value = 0;
       couroutine =  base.StartCoroutine(downloadFileAsync(url));   
    }

    IEnumerator downloadFileAsync(string url)
    {
        string saveFile = Path.Combine(Storage.DocumentRoot , "am3d_update.exe");
        if (!Directory.Exists(Storage.DocumentRoot)) { Directory.CreateDirectory(Storage.DocumentRoot); }
        // Any earlier download is deleted so that DownloadHandlerFile writes a fresh file.
        if (File.Exists(saveFile)) { File.Delete(saveFile); }

        var req = new UnityWebRequest(url);
        request = req;
        req.downloadHandler = new DownloadHandlerFile(saveFile);
        req.SendWebRequest();
        // The title is captured once, so each frame appends progress to the original text instead
        // of stacking it; for example, 0.4567 shows as 45.67%.
        string ori = title.text;
        while (!req.isDone)
        {
            title.text = string.Format("{0} [{1}] {2}", ori , req.downloadProgress.ToString("0.##%") ,   GetDisplayString(req.downloadedBytes));
            progress.value = req.downloadProgress;
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(1);

        // The download's error text, if any, is shown in a message box and the coroutine ends
        // without offering to install.
        if (!string.IsNullOrEmpty(req.error))
        {
            TalbevikCor.Win32.MessageBox.ShowTopMost("下载出错:" + req.error);
            yield break;
        }

        if (TalbevikCor.Win32.MessageBox.ShowTopMost("即将退出软件, 进行安装", "更新软件" , TalbevikCor.Win32.DefaultButtons.YesNo) == DialogResult.Yes)
        {
            System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo { FileName = saveFile });
            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }
        else
        {
            VisionGlobalCanvas.UpgradeWindow.Deactive();
        }

    }

    private object GetDisplayString(ulong downloadedBytes)
    {
        // Integer division truncates to whole megabytes, so 5,767,168 bytes (5.5 MB) shows as 5
        // Mb.
        var Mb = downloadedBytes / 1024 /1024;
        return string.Format("{0} Mb", Mb);
    }

    private void cancelDownload()
    {
        progress.value = 0;
        gameObject.SetActive(false);
        base.StopCoroutine(couroutine);
        if (request != null)
        {
            // Abort ends the transfer, and clearing the field means a second cancel skips the
            // disposed request.
            request.Abort();
            request.Dispose();
            request = null;
        }
    }

}
