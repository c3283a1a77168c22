/*
 * Loads the purchase page in an embedded browser each time the window is enabled, with the app
 * name and the signed-in user's ID and key in the query.
 */
using System;
using UnityEngine;
using ZenFulcrum.EmbeddedBrowser;

public class EvravelPurchaseWindow : IVisionWindow {
    [SerializeField]
    Browser browser;

    /* constants */
    static string host = "https://www.account-portal.example";
    static string api = "/client/webpage/purchase/v2/";

    #region
    private void Awake() {
        SetTitle("购买与账户升级");
    }
    protected override void Start() {
        base.Start();

        browser.onNavStateChange += Browser_onNavStateChange;
        browser.SetNewWindowHandler(Browser.NewWindowAction.NewBrowser, new InVisibleBrowser());
    }
    protected override void OnEnable() {
        base.OnEnable();

        var loop = host + api + GetParams();
        browser.LoadURL(loop, true);
    }
    private void Browser_onNavStateChange() { }

    /* otherss */
    private string GetParams() {
        // With no login or a User that is not an EvravelUser, the cast yields null and reading
        // userkey throws.
        var user = EvravelLoginWindow.SigninedUser as Evravel.Account.EvravelUser;
        string userkey = user.userkey;

        // For user ID 7 and key k this gives ?app=visionmoviedirector&userId=7&userToken=k.
        string param = string.Format("?app={0}&userId={1}&userToken={2}", "VisionMovieDirector".ToLower(), user.ID, userkey);
        return param;
    }
    #endregion
    #region   
    #endregion

}
