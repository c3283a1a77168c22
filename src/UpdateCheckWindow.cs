/*
 * Checks a server for a newer build. When the reported version differs from a fixed string, it
 * shows a browser window whose update button hands the package URL to UpdateDownloadWindow. Three
 * entry points share the same request and the same parsing into CheckUpdateResponse, and each
 * stores FileURL in packageFile for downloadNew to read. CheckUpdates runs once per session
 * through the static isCheckUpdate flag. ForceCheckUpdate always queries and also reports when the
 * build is current. CheckUpdatesAsync can be yielded on by a caller until the window closes.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;
using static Vision.MovieDirector.Editor;
using ZenFulcrum.EmbeddedBrowser;

public class UpdateCheckWindow : IVisionWindow
{
    [SerializeField] Browser browser;
    [SerializeField] UnityEngine.UI.Button updateButton, cancelButton;
    [SerializeField] UpdateDownloadWindow downloadPanel;

    /// <summary>
    /// Static, so every instance shares it. It is set when a check completes, or at once by
    /// ForceCheckUpdate, and after that CheckUpdates returns without querying.
    /// </summary>
    static bool isCheckUpdate = false;
    string packageFile;

    protected override void Start()
    {
        base.Start();
        cancelButton.onClick.AddListener(Deactive);
        updateButton.onClick.AddListener(downloadNew);
        // Pages that open new windows from the embedded browser are routed to an InVisibleBrowser
        // instance.
        browser.SetNewWindowHandler(Browser.NewWindowAction.NewBrowser, new InVisibleBrowser());
        downloadPanel.gameObject.SetActive(false);
    }

    private void downloadNew()
    {
        downloadPanel.gameObject.SetActive(true);
        downloadPanel.BeginDownload(packageFile);
    }

    internal void CheckUpdates()
    {
        if (isCheckUpdate) { return; }

       
        string address = ServerAddress.Update("https://updates.example/webapis/appupdate/client-latest?app=visionmoviedirector");
        var request = new UnityWebRequest(address);
        request.downloadHandler = new DownloadHandlerBuffer();
        // The window is hidden while the request runs and is shown again only if the completion
        // handler finds a different version.
        Deactive();
        request.SendWebRequest().completed += (AsyncOperation ao) =>
        {
            var url = request.downloadHandler.text;
            var res = JsonMapper.ToObject<CheckUpdateResponse>(url.Trim());
            var serviceVersion = res?.data?.CurrentVersionNumber;
            packageFile = res.data.FileURL;

            TalbevikDebug.LogEditor("Load Version :'" + serviceVersion + "' " + url, "red", TalbevikDebugLogType.Normal_1);

            // Any mismatch, older or newer, opens the window; only an exact match keeps it hidden.
            if (!string.Equals(serviceVersion, "1.1.8"))
            {
                Active();
            }
            else { Deactive(); }
            isCheckUpdate = true;
        };

    }

    internal void ForceCheckUpdate()
    {
        MovieDirectorMenu.CloseMenu();

        // Marks the session as checked before the request, so a later CheckUpdates call does
        // nothing.
        isCheckUpdate = true;

        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(CheckUpdateAsync());
    }

    IEnumerator CheckUpdateAsync()
    {
        string address = ServerAddress.Update("https://updates.example/webapis/appupdate/client-latest?app=visionmoviedirector");
        var request = new UnityWebRequest(address);
        request.downloadHandler = new DownloadHandlerBuffer();
        yield return request.SendWebRequest();

        var url = request.downloadHandler.text;
        var res = JsonMapper.ToObject<CheckUpdateResponse>(url.Trim());

        var serviceVersion = res?.data?.CurrentVersionNumber;
        packageFile = res?.data?.FileURL;

        // A null version from a missing data object also compares as different, so the window
        // opens.
        if (!string.Equals(serviceVersion, "1.1.8"))
        {
            TalbevikDebug.LogEditor("Load Version :'" + serviceVersion + "' " + url, TalbevikDebugLogType.Normal_5);
            print(JsonMapper.ToObject(url)?.ToJson(true));
            Active();
        }
        else
        {
            TalbevikDebug.LogEditor( "软件已经是最新版本", TalbevikDebugLogType.Normal_5);
            Deactive();
            TalbevikCor.Win32.MessageBox.ShowTopMost("软件已经是最新版本啦; 当前版本是:"+ serviceVersion, "检查更新");
        }

    }

    internal IEnumerator CheckUpdatesAsync()
    {

        Deactive();
        string address = ServerAddress.Update("https://updates.example/webapis/appupdate/client-latest?app=visionmoviedirector");
        var request = new UnityWebRequest(address);
        request.downloadHandler = new DownloadHandlerBuffer();
        yield return request.SendWebRequest();

        var url = request.downloadHandler.text;
        var res = JsonMapper.ToObject<CheckUpdateResponse>(url.Trim());

        var serviceVersion = res?.data?.CurrentVersionNumber;
        packageFile = res?.data?.FileURL;

        if (!string.Equals(serviceVersion, "1.1.8"))
        {
            TalbevikDebug.LogEditor("Load Version :'" + serviceVersion + "' " + url, TalbevikDebugLogType.Normal_5);
            print(JsonMapper.ToObject(url)?.ToJson(true));
            Active();
        }

        // Unlike the other checks, this one leaves isCheckUpdate alone. After the request it keeps
        // yielding until this GameObject is inactive in the hierarchy, so a caller yielding on it
        // waits until the window is dismissed.
        while (gameObject.activeInHierarchy)
        {
            yield return new WaitForEndOfFrame();
        }
        
    }
}

/// <summary>
/// Shape that JsonMapper fills from the update response body; the window reads
/// data.CurrentVersionNumber and data.FileURL.
/// </summary>
[System.Serializable]
public class CheckUpdateResponse
{
    public string code { get; set; }
    public string msg { get; set; }
    public CheckUpdateResponseData data { get; set; }
}
[System.Serializable]
public class CheckUpdateResponseData
{
    public string CurrentVersionNumber { get; set; }
    public string FileURL { get; set; }
    public int Size { get; set; }
    public string DescriptionURL { get; set; }
    public bool ForceUpdate { get; set; }
}
