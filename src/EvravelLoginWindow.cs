/*
 * Hosts the account portal in an embedded browser and turns its JavaScript callbacks into a
 * signed-in user. Login builds the portal URL, adding a stored auto-login token when the setting
 * allows, and binds the window.* functions the page calls. The login result reaches
 * zhLoginCallback, is decrypted and parsed as nested XML, and becomes a User that WelcomeLogin
 * stores in the static SigninedUser. The static login and privilege checks read that shared user,
 * and ClearLogin resets it together with the saved token.
 */
using HtmlAgilityPack;
using TalbevikCor.Unity;
using LitJson;
using Evravel.Account;
using System;
using System.Collections;
using System.Xml;
using UnityEngine;
using UnityEngine.UI;
using ZenFulcrum.EmbeddedBrowser;
using static Vision.MovieDirector.Editor;
using TalbevikCor.Security;
using TalbevikCor.Win32;

public class EvravelLoginWindow : IVisionWindow {
    [SerializeField]
    Browser browser;

    static string host = "www.account-portal.example/portal";
    /// <summary>
    /// Name of the asset that checkIfReloadButton instantiates as the reload button.
    /// </summary>
    static string errorButton = "browser_reload_button";

    /// <summary>
    /// Page function that getremberpasswd calls to hand the saved password back to the portal.
    /// </summary>
    static string set_pwd_event = "window.clientSetRememeberPassword";

    /* variables */
    public static User SigninedUser { get; private set; }

    internal static bool isLogin { get { return SigninedUser != null; } }
    /// <summary>
    /// True when nobody is signed in or the user's Type is not an integer of at least 2: Type "2"
    /// gives false, while "1" or "abc" gives true.
    /// </summary>
    internal static bool isFreeUser {
        get {
            if (!isLogin)
                return true;

            return !int.TryParse(SigninedUser?.Type, out int type) ||
                    type < 2;
        }
    }
    /// <summary>
    /// Property 0 passes even without a login. Types above 3 are folded with modulo 3 before
    /// comparing: Type 5 becomes 2, so property 2 passes and 3 fails, and Type 4 becomes 1. Any
    /// exception yields false.
    /// </summary>
    internal static bool isUserPrivilege(int property) {
        try {
            if (property == 0)
                return true;

            if (!isLogin)
                return false;

            if (int.TryParse(SigninedUser?.Type, out int type)) {
                type = type > 3 ? type % 3 : type;
                return type >= property;
            } else
                return false;
        } catch {
            return false;
        }
    }
    /// <summary>
    /// These overloads cast to int first, so 1.9f is checked as 1.
    /// </summary>
    internal static bool isUserPrivilege(short property) => isUserPrivilege((int)property);
    internal static bool isUserPrivilege(float property) => isUserPrivilege((int)property);

    public static void NeedsLogin() => VisionGlobalCanvas.Login();

    /* tasks */
    protected override void Start() {
        base.Start();

        // Halts any current load; the portal page itself is loaded by Login or browserRefresh.
        // Pages opened as new windows go to an InVisibleBrowser handler, and the JS bindings are
        // registered once the page has loaded.
        browser.Stop();
        browser.onFetchError += Browser_onFetchError;
        browser.onNavStateChange += Browser_onNavStateChange;
        browser.SetNewWindowHandler(Browser.NewWindowAction.NewBrowser, new InVisibleBrowser());
        browser.WhenLoaded(RegisterEvents);
    }
    /// <summary>
    /// With auto-login on, it shows the window and mask, waits one frame, then calls Login;
    /// otherwise it hides the window. Either way it then yields each frame until the GameObject is
    /// inactive, so a caller yielding on it waits until WelcomeLogin or anything else closes the
    /// window.
    /// </summary>
    internal IEnumerator CheckAutoLoginAsync() {
        if (Vision.MovieDirector.Editor.Setting.Autologin) {
            Active();
            VisionGlobalCanvas.ActiveMask();
            yield return new WaitForEndOfFrame();
            Login();
        } else {
            Deactive();
        }
        while (this.gameObject.activeInHierarchy) yield return new WaitForEndOfFrame();
    }
    private void Update() {
        // Hides the reload button as soon as the browser is loading again.
        if (reloadButton && reloadButton.gameObject.activeInHierarchy) {
            if (browser.IsLoadingRaw) {
                reloadButton.gameObject.SetActive(false);
            }
        }
        if (Input.GetKeyDown(KeyCode.Z)) {
            getremberpasswd(null);
        }
    }
    protected override void OnEnable() {
        // Last sibling makes UGUI draw the window above its siblings; it is then placed 40 units
        // above its anchor.
        transform.SetAsLastSibling();

        (transform as RectTransform).anchoredPosition = Vector2.up * 40;
    }

    /* utils */
    internal void Login() {
        //login directly
        string url = getLoginUrl();
        RegisterEvents();
        browser.LoadURL(url, true);
        RegisterEvents();
        // Hides any reload button shown earlier.
        if (reloadButton)
            reloadButton.gameObject.SetActive(false);
    }
    /// <summary>
    /// Maps each window.* function the portal page calls to its C# handler, which receives the
    /// call's arguments as a JSONNode.
    /// </summary>
    private void RegisterEvents() {
        browser.RegisterFunction("window.wczhLogin", zhLoginCallback);
        browser.RegisterFunction("window.setAutologinToken", autoLoginTokenCallback);
        browser.RegisterFunction("window.setRememberPassword", remenberPasswdCallback);
        browser.RegisterFunction("window.getRememberPassword", getremberpasswd);
        browser.RegisterFunction("window.asLoadTimedOut", timeoutException);
    }
    private void Browser_onNavStateChange() {
    }
    private void Browser_onFetchError(JSONNode obj) {
    }
    /// <summary>
    /// Creates the reload button once from the named asset, parented to this window and drawn on
    /// top; later calls reuse it, and a click reloads the login URL.
    /// </summary>
    private void checkIfReloadButton() {
        if (!reloadButton) {
            var go = Instantiate(Global.Data.GetNamedAssets<GameObject>(errorButton), transform);
            go.name = "btn_reload";
            go.transform.SetAsLastSibling();
            reloadButton = go.GetComponentInChildren<Button>();
            reloadButton.onClick.AddListener(browserRefresh);
        }
    }
    Button reloadButton;
    private void browserRefresh() {
        browser.LoadURL(getLoginUrl(), true);
        reloadButton.gameObject.SetActive(false);
    }

    private string getLoginUrl() {
        if (TryGetAutologinAuthStr(out string auth) &&
            !string.Equals("false", auth) &&
            !string.IsNullOrEmpty(auth))
            return "https://" + host + "/?app=VisionMovieDirector&autologin=" + auth;
        else
            return "https://" + host + "/?app=VisionMovieDirector";
    }
    /// <summary>
    /// Returns true with the stored token only when the Autologin setting is on; a read failure is
    /// shown in a topmost message box and returned as false with an empty token.
    /// </summary>
    private bool TryGetAutologinAuthStr(out string token) {
        token = "";
        try {
            if (Vision.MovieDirector.Editor.Setting.Autologin) {
                token = Config.GetAutoLoginToken();
                return true;
            }

            return false;
        } catch (Exception e) {
            TalbevikCor.Win32.MessageBox.ShowTopMost(e.Message, "无法自动登录");
            return false;
        }
    }

    /// <summary>
    /// Clears the saved token and the static user, so isLogin becomes false and isFreeUser true.
    /// </summary>
    internal void ClearLogin() {
        Config.SetAutoLoginToken("");
        SigninedUser = null;
    }

    /// <summary>
    /// SigninedUser must be set before OutputWelcomeMessage reads its userName; closing the window
    /// then ends CheckAutoLoginAsync's wait.
    /// </summary>
    private void WelcomeLogin(User user) {
        SigninedUser = user;

        //show user info
        OutputWelcomeMessage();
        Deactive();
    }
    private void OutputWelcomeMessage() {
        VisionGlobalCanvas.ShowAccountInfoPanel();
        TalbevikDebug.LogEditor("欢迎使用," + SigninedUser.userName, TalbevikDebugLogType.Normal_8);
    }
    private void LogError(object obj) {
    }
    private void LogNormal(object log) {
        TalbevikDebug.LogEditor(log?.ToString(), "orange", TalbevikDebugLogType.Normal_1);
    }
    private void slsLogger(JSONNode args) {
        LogError("slsLogger:" + args.AsJSON);
    }
    private void timeoutException(JSONNode args) {
        LogError("Timeout:" + args.AsJSON);
    }
    /// <summary>
    /// Reads the password saved by remenberPasswdCallback and passes it to the page's set_pwd_event
    /// function.
    /// </summary>
    private void getremberpasswd(JSONNode args) {
        string pwd = Config.GetLoginPwd();
        browser.CallFunction(set_pwd_event, new JSONNode(pwd));
    }
    /// <summary>
    /// Stores the whole argument list as JSON text, not a single extracted value.
    /// </summary>
    private void remenberPasswdCallback(JSONNode args) {
        Config.SetLoginPwd(args.AsJSON);
    }

    /// <summary>
    /// The first element of the argument array is the token string; a payload that cannot be read
    /// that way leaves the saved token unchanged.
    /// </summary>
    private void autoLoginTokenCallback(JSONNode args) {
        try {
            var token = (string)JsonMapper.ToObject(args.AsJSON)[0];
            Config.SetAutoLoginToken(token);
        } catch {
            LogError("NotAtoLogin:" + args.AsJSON);
        }
    }

    /// <summary>
    /// The first argument is a string whose '|'-separated parts go to HandleLoginResA and then
    /// HandleLoginResB; a string without '|' throws at parts[1] after part one has been handled.
    /// </summary>
    private void zhLoginCallback(JSONNode jnode) {
        var parts = ((string)JsonMapper.ToObject(jnode.AsJSON)[0]).Split('|');

        HandleLoginResA(parts[0]);
        HandleLoginResB(parts[1]);
    }
    /// <summary>
    /// The decrypted text is XML whose first node's first child holds a second XML document as
    /// text. That inner document's second top-level node has the request state, response message
    /// and user info as its first three children, handled in that order. A null XmlResolver stops
    /// both parses from fetching external resources.
    /// </summary>
    private void HandleLoginResB(string v) {
        const string pwd = "YOUR_RC4_KEY";
        string decodedString = tryDecodeContent1(v, pwd);

        XmlDocument doc = new XmlDocument();
        doc.XmlResolver = null;
        doc.LoadXml(decodedString);
        var response = doc.ChildNodes[0].ChildNodes[0];

        XmlDocument doc2 = new XmlDocument();
        doc2.XmlResolver = null;
        doc2.LoadXml(response.InnerText);
        var cnt1 = doc2.ChildNodes[1];

        HandleUserLoginRequestStateNode(cnt1.ChildNodes[0]);
        HandleUserLoginResponseMsgNode(cnt1.ChildNodes[1]);
        HandleUserInfoNode(cnt1.ChildNodes[2]);
    }

    private void HandleLoginResA(string v) {
    }

    private void HandleUserLoginResponseMsgNode(XmlNode xmlNode) {
    }

    private void HandleUserLoginRequestStateNode(XmlNode xmlNode) {
    }

    /// <summary>
    /// Builds the User from the XML node and signs it in.
    /// </summary>
    private void HandleUserInfoNode(XmlNode xmlNode) {
        var user = EvravelUtil.XmlToUser(xmlNode);

        WelcomeLogin(user);
    }

    /// <summary>
    /// Base64 decoding runs first and throws FormatException on malformed input before any
    /// decryption.
    /// </summary>
    static string tryDecodeContent1(string content, string pwd) {
        RC4 rc4 = new RC4(pwd);
        byte[] encryptedData = Convert.FromBase64String(content);
        return rc4.Decrypt(encryptedData);
    }

    private void onArgsRev(JSONNode arg) {
        Debug.Log(arg.AsJSON);
    }

}
