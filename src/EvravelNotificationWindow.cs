/*
 * Fetches a JSON list of notifications, keeps those whose app list contains "visionmoviedirector",
 * and shows each one in turn as a web page in this window. A notification is skipped when its
 * marker file Logs/notificate_<id> exists. The page's onAcknowledgeClick callback writes the
 * current time to that file and closes the window, so an acknowledged notice is not shown again.
 * ShownRecord is the state shared between DisplayNotification, which sets it, and the acknowledge
 * handler, which writes it.
 */
using TalbevikCor.Unity;
using LitJson;
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using ZenFulcrum.EmbeddedBrowser;

public class EvravelNotificationWindow : IVisionWindow {
    [SerializeField]
    Browser browser;

    /* values */
    static string callback = "onAcknowledgeClick";

    /* vars */
    FileInfo ShownRecord = null;

    /// <summary>
    /// Write errors are swallowed and the window closes anyway; only a file that was actually
    /// created marks the notification as seen.
    /// </summary>
    private void OnAcknowlegdeClick(JSONNode args) {
        if (ShownRecord != null) {
            try {
                using (var fs = ShownRecord.OpenWrite()) {
                    var talk = System.Text.Encoding.UTF8.GetBytes(DateTime.Now.ToString());
                    fs.Write(talk, 0, talk.Length);
                    fs.Flush();
                }
            } catch {

            }
        }
        Deactive();
    }

    protected override void Start() {
        base.Start();
        browser.WhenLoaded(() => {
            string txt = "window." + callback;
            browser.RegisterFunction(txt, OnAcknowlegdeClick);
        });
    }
    protected override void OnEnable() {
        base.OnEnable();
        VisionGlobalCanvas.ActiveMask();
        // The close button stays hidden until DoInLater runs with delay 3, so the notice cannot be
        // dismissed at once.
        SetCloseButtonActive(false);
        CoroutineHelper.DoInLater(() => {
            SetCloseButtonActive(true);
        }, 3);
    }
    /// <summary>
    /// Parse failures are logged and treated as an empty list. App matching is exact and
    /// case-sensitive. Each match is awaited, so the next notice appears only after the previous
    /// window closes.
    /// </summary>
    internal IEnumerator CheckNotificateAsync() {
        Deactive();
        string api_url = ServerAddress.Update("https://files.account-portal.example/api/notification/api.json");

        var request = new UnityWebRequest(api_url);
        request.downloadHandler = new DownloadHandlerBuffer();
        yield return request.SendWebRequest();

        TelvarelNotificationResponse[] notifications = null;
        try {
            notifications = JsonMapper.ToObject<TelvarelNotificationResponse[]>(request.downloadHandler.text.Trim());
        } catch (Exception e) {
            TalbevikDebug.LogWarning("notifications load failures , " + e.Message);
        }

        if (notifications == null || notifications.Length == 0)
            yield break;

        foreach (var item in notifications) {
            string[] apps = item.app;
            bool ac = false;
            foreach (var app in apps) {
                if (string.Equals(app, "visionmoviedirector")) {
                    ac = true;
                    break;
                }
            }

            if (ac)
                yield return DisplayNotification(item);
        }
    }

    private IEnumerator DisplayNotification(TelvarelNotificationResponse notificate) {
        string id = notificate.id + "";

        // Relative path, resolved against the process working directory; the id alone names the
        // marker.
        var file = new FileInfo("Logs/notificate_" + id);
        if (!file.Directory.Exists)
            file.Directory.Create();

        if (file.Exists)
            yield break;

        ShownRecord = file;
        Active();
        SetTitle("");
        browser.Url = notificate.htmlUrl;
        browser.LoadURL(notificate.htmlUrl, true);

        // The window takes the notification's width and height and is centred on its anchor.
        Vector2 vector = new Vector2(notificate.width, notificate.height);
        var rt = VisionHelper.RawComponent<RectTransform>(this);
        rt.sizeDelta = vector;
        rt.anchoredPosition = Vector2.zero;
        // Keeps the caller waiting until the acknowledge handler or anything else deactivates the
        // window.
        while (this.gameObject.activeInHierarchy) {
            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForEndOfFrame();
    }

}
