/*
 * A popup panel showing the signed-in user's name, plan, expiry date and avatar. Each button runs
 * a global action and then closes the panel, and a left press anywhere outside the panel also
 * closes it. Every enable refreshes the content from the signed-in user. The avatar is cached as a
 * file named from its URL: an existing non-empty file is loaded at once, otherwise the image is
 * first downloaded into that file. The loaded texture is named after the file, so an unchanged
 * avatar isn't loaded again.
 */
using Evravel.Account;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class EvravelAccountInfoPanel :UserDetectable{

    [SerializeField] RawImage header;
    [SerializeField] private Text userNameField;
    [SerializeField] private Text versionInfoField;
    [SerializeField] private Button upgrade;
    [SerializeField] private Button logout;
    [SerializeField] private Button changeMail;
    [SerializeField] private Button viewProfile;
    [SerializeField] private Button userWarn;


    private void Start() {
        upgrade.onClick.AddListener(VisionGlobalCanvas.Upgrade);
        logout.onClick.AddListener(VisionGlobalCanvas.Logout);
        changeMail.onClick.AddListener(VisionGlobalCanvas.ViewWebsite);
        viewProfile.onClick.AddListener(VisionGlobalCanvas.ShowAccountCenter);
        userWarn.onClick.AddListener(VisionGlobalCanvas.ShowAccountCenter);
        // Added after the global actions, so each button's action runs before the panel closes.
        upgrade.onClick.AddListener(closePanel);
        logout.onClick.AddListener(closePanel);
        changeMail.onClick.AddListener(closePanel);
        viewProfile.onClick.AddListener(closePanel);
        userWarn.onClick.AddListener(closePanel);
    }

    void Update() {
        // Any left press while the pointer is not over the panel dismisses it.
        if(!MouseOn&&UserInputUtility.GetDown(0)) {
            closePanel();
        }
    }

    private void OnEnable() {
        User user = EvravelLoginWindow.SigninedUser;
        // With no signed-in user the panel keeps whatever it showed before.
        if (user == null) return;
        UpdatePanel(user);      
    }

    private void closePanel() {
        this.gameObject.SetActive(false);
    }

    private void UpdatePanel(User user) {
        userNameField.text = user.userName;
        versionInfoField.text = $"{user.Plan}\n | {GetTimeString(user.ExpirationDate)}";
        var headerUrl = user.uimage;
        var localName = Global.Environment.GetSaveName(headerUrl);
        // The texture name is set to the cache path on load, so matching names mean this avatar is
        // already shown.
        if (header.texture != null && header.texture.name == localName) {
            return;
        }


        //直接进行文件持久化
        FileInfo file = new FileInfo(localName);
        // A zero-length file counts as missing and is downloaded again.
        if (File.Exists(localName) && file.Length > 0) {
            loadLocalHeaderImageRightNow(localName);
            return;
        }
        UnityWebRequest www = new UnityWebRequest(headerUrl);
        // The response body is written straight to the cache path rather than kept in memory.
        www.downloadHandler = new DownloadHandlerFile(localName);
        UnityWebRequestAsyncOperation ao = www.SendWebRequest();
        ao.completed += (AsyncOperation obj) => {
            // A failed or cut-off download leaves no file behind, so it is fetched again next time.
            if (!string.IsNullOrEmpty(www.error)) {
                www.Dispose();
                if (File.Exists(localName)) File.Delete(localName);
                return;
            }
            loadLocalHeaderImageRightNow(localName);
        };

    }

    private void loadLocalHeaderImageRightNow(string localName) {
        UnityWebRequest www = UnityWebRequestTexture.GetTexture(localName);
        UnityWebRequestAsyncOperation ao = www.SendWebRequest();
        ao.completed += (AsyncOperation obj) => {
            var tex2d = DownloadHandlerTexture.GetContent(www);
            // Naming the texture by its path is what the earlier check compares against.
            tex2d.name = localName;
            SetHeaderTex(tex2d);
        };
    }

    private void SetHeaderTex(Texture2D tex) {
        header.texture = tex;
    }


    object GetTimeString(DateTime date) {
        // Year, month and day written with Chinese unit characters.
        return date.ToString("yyyy年MM月dd日");
    }
}
