/*
 * Opens the account center page in an embedded browser, passing the app, user ID and stored login
 * token as query parameters. When the page calls the registered "wczhCenterModifySuccess"
 * function, the user is logged out.
 */
using System;
using UnityEngine;
using ZenFulcrum.EmbeddedBrowser;

public class EvravelAccountCenter : IVisionWindow{
    [SerializeField] private Browser browser;

    protected override void Start() {
        base.Start();
        browser.RegisterFunction("wczhCenterModifySuccess",tryLogout);
    }


    private void tryLogout(JSONNode args) {
        VisionGlobalCanvas.Logout();
    }

    internal void OpenCurrent() {
        var path = "/client/webpage/center/";
        var protocol = "https://www.accountportal.example";
        var usertoken = Vision.MovieDirector.Editor.Config.GetAutoLoginToken();
        var userID = EvravelLoginWindow.SigninedUser.ID.ToString();
        var app = "YOUR_APP_ID";
        //处理一下token
        usertoken = RemoveTimeSpan(usertoken);
        var URL = protocol + path + "?app=" + app + "&userId=" + userID + "&userToken=" + usertoken;
        // The window is activated before the page loads.
        gameObject.SetActive(true);
        browser.LoadURL(URL, true);
    }

    private string RemoveTimeSpan(string token) {
        if (token.Contains(":")) {
            // Keeps only the text after the first colon, e.g. "123:abc" becomes "abc"; a token
            // without a colon is returned unchanged.
            return token.Substring(token.IndexOf(":") + 1);
        }
        return token;
    }
}
