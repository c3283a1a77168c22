/*
 * A persistent single canvas that creates its windows and panels on demand from named prefab
 * assets and parents them under itself. It hands them out through static accessors and static
 * actions. The first instance marks itself DontDestroyOnLoad and becomes the shared instance;
 * later copies destroy themselves in Awake. Several actions also show a grey mask, and Update
 * hides it again once none of the tracked windows is active.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 全局画布
/// </summary>
public class VisionGlobalCanvas:MonoBehaviour
{
    /// <summary>
    /// Asset names passed to Global.Data.GetNamedAssets when each window or panel is first created.
    /// </summary>
    private static string loginWindowName = "LoginWindow";
    private static string purchaseWindowName = "PurchaseWindow";
    private static string upgradeWindowName = "UpgradeWindow";
    private static string previewVideoWindowName = "PreviewVideoWindow";
    private static string userProfileName = "UserProfile";
    private static string userCenterName = "UserCenter";
    private static string ttsWindowName = "TTSWindow";
    private static string ttsPanelName = "TTSPanel";
    private static string ttsMixingPanelName = "ttsPanel_Subtitle";
    private static string ttsMixingTaskPanelName = "ttsMixing";

    /// <summary>
    /// Most static members read this without a null check, so Awake must have run before they are
    /// called.
    /// </summary>
    private static VisionGlobalCanvas instance;

    private VideoPreviewWindow previewVideoWindow;

    private EvravelLoginWindow loginWindow;
    private TextToSpeechWindow ttsWindow;
    private EvravelAccountCenter accountCenter;
    private TTSConfigPanel ttspanel;
    private TTSMixingPanel ttsMixingPanel;
    private EvravelAccountInfoPanel userPanel;

    /// <summary>
    /// Placed as the first sibling, so it draws behind the windows under this canvas.
    /// activeTopMoustWindowMask shows it and Update hides it.
    /// </summary>
    [SerializeField]
    private MaskableGraphic maskGraphic;

    private TTSMixingTaskPanel ttsMixingTaskPanel;


    private UpdateCheckWindow upgradeWindow;
    private EvravelNotificationWindow telvarelNotificationWindow;

    /// <summary>
    /// Has an empty body, so calling it does nothing.
    /// </summary>
    public static void Info () {

    }

    /// <summary>
    /// Upgrading opens the purchase window and its mask.
    /// </summary>
    internal static void Upgrade () {

        Purchase();

    }

    internal static void ViewWebsite () {
        TalbevikDebug.LogEditor("ViewWebsite", TalbevikDebugLogType.Normal_5);
    }

    internal static void ShowAccountCenter () {
        // Reading AccountCenter creates the account center on first use.
        AccountCenter.OpenCurrent();
        instance.activeTopMoustWindowMask();
    }

    internal static void Logout () {
        LoginWindow.ClearLogin();
    }

    public static void Login () {
        instance.login();
    }

    /// <summary>
    /// Skipped when no instance exists, through the null-conditional operator.
    /// </summary>
    public static void DisplayTTSWindow (Action callback, string txt = "髣髴兮若轻云之蔽月，飘飖兮若流风之回雪。") {
        instance?.displayTTSWindow(callback, txt);
    }

    public static void ShowAccountInfoPanel () {
        instance?.createAccountInfoPanelInstance();
        instance?.userPanel.gameObject.SetActive(true);
    }

    void Awake () {
        // The duplicate is destroyed and returns before it can replace the static instance, so
        // only the first canvas survives scene loads.
        if (instance) {
            DestroyThisAndReturn();
            return;
        }
        InitializeSingleInstance();
    }

    /// <summary>
    /// Only the kept canvas gets here, once when the program starts: the update check, then the
    /// notifications once the update window is closed.
    /// </summary>
    private System.Collections.IEnumerator Start () {
        yield return UpgradeWindow.CheckUpdatesAsync();
        yield return TelvarelNotification.CheckNotificateAsync();
    }

    /// <summary>
    /// Checked every frame, but only while the mask is showing. The mask hides on the first frame
    /// in which no tracked window is active.
    /// </summary>
    private void Update () {
        if (maskGraphic&&maskGraphic.gameObject.activeInHierarchy) {
            
            if (shouldGreyMaskDisable()) {
                maskGraphic.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Six windows keep the mask up. Reading LoginWindow and TelvarelNotification creates those
    /// windows if they don't exist yet; the other four are read from fields. The TTS windows and
    /// panels and the account info panel are not checked.
    /// </summary>
    private bool shouldGreyMaskDisable () {
        if (isWindowActived(LoginWindow)) {
            return false;
        }

        if (isWindowActived(purchaseWindow)) {
            return false;
        }

        if (isWindowActived(upgradeWindow)) {
            return false;
        }

        if (isWindowActived(previewVideoWindow)) {
            return false;
        }

        if (isWindowActived(accountCenter)) {
            return false;
        }

        if (isWindowActived(TelvarelNotification)) {
            return false;
        }

        return true;
    }

    private bool isWindowActived (IVisionWindow window) {
        return isComponentActived(window);
    }

    /// <summary>
    /// Unity's overloaded bool test treats a destroyed object as false, so a destroyed window
    /// counts as inactive.
    /// </summary>
    private bool isComponentActived (Component com) {
        return com && com.gameObject.activeInHierarchy;
    }

    // Singleton

    public static VideoPreviewWindow VideoPreviewWindow {
        // Created from the prefab and initialised with Init on the first read, then reused on
        // later reads.
        get {
            if (!instance.previewVideoWindow) {
                instance.previewVideoWindow = instance.create<VideoPreviewWindow>(previewVideoWindowName);
                instance.previewVideoWindow.Init();
                instance.previewVideoWindow.name = "evravel.gui.previewvideo";
            }
            return instance.previewVideoWindow;
        }
    }

    /// <summary>
    /// Returns the action without running it. Configuration, activation and the mask happen only
    /// when the caller invokes it.
    /// </summary>
    internal static Action ActivePreview (TelvarelAssetInfo asset, string previewUrl, Action onApply) {
        return () => {
            VideoPreviewWindow.ApplyConfig(asset, previewUrl, onApply);
            VideoPreviewWindow.Active();
            instance.activeTopMoustWindowMask();
        };
    }

    public static EvravelNotificationWindow TelvarelNotification {
        get {
            if (!instance.telvarelNotificationWindow) {
                instance.telvarelNotificationWindow = instance.create<EvravelNotificationWindow>("notificationWindow");
                instance.telvarelNotificationWindow.name = "evravel.gui.notification";
            }
            return instance.telvarelNotificationWindow;
        }
    }

    public static UpdateCheckWindow UpgradeWindow {
        get {
            if (!instance.upgradeWindow) {
                instance.upgradeWindow = instance.create<UpdateCheckWindow>(upgradeWindowName);
                instance.upgradeWindow.name = "evravel.gui.upgradewindow";
            }
            return instance.upgradeWindow;
        }
    }

    public static TTSMixingTaskPanel TTSMixingTaskPanel {
        get {
            // Created on first read. Unlike the named windows, it keeps Unity's clone name.
            instance.checkTTSMixingTaskPanelInstance();
            return instance.ttsMixingTaskPanel;
        }
    }

    private void checkTTSMixingTaskPanelInstance () {
        if (!ttsMixingTaskPanel) {
            ttsMixingTaskPanel = create<TTSMixingTaskPanel>(ttsMixingTaskPanelName);
        }
    }

    public static TTSMixingPanel TTSMixingPanel {
        get {
            instance.checkTTSMixingPanelInstance();
            return instance.ttsMixingPanel;
        }
    }

    private void checkTTSMixingPanelInstance () {
        if (!ttsMixingPanel) {
            ttsMixingPanel = create<TTSMixingPanel>(ttsMixingPanelName);
        }
    }

    /// <summary>
    /// Returns null until EnableTTSCallback has created the panel.
    /// </summary>
    public static TTSConfigPanel TTSConfigPanel {
        get {
            return instance.ttspanel;
        }
    }

    /// <summary>
    /// Holds only the latest callback, since each EnableTTSCallback call replaces it. The panel's
    /// close event forwards its bool here.
    /// </summary>
    static Action<bool> callback_ttsconfig;

    internal static void EnableTTSCallback (Action<bool> onPanelClosed) {
        callback_ttsconfig = onPanelClosed;
        instance.checkTTSPanelInstance();
        instance.ttspanel.gameObject.SetActive(true);
    }


    private void checkTTSPanelInstance () {
        if (!ttspanel) {
            ttspanel = create<TTSConfigPanel>(ttsPanelName);
            // Subscribed only at creation, so however often the panel is reopened, one listener
            // forwards its close event.
            ttspanel.onPanelClosed.AddListener(ttsConfigPanelStateChanged);
        }
    }

    /// <summary>
    /// Instantiates the named prefab under this canvas and returns the T component on its root
    /// object.
    /// </summary>
    T create<T> (string prefabName) where T : Component {
        return Instantiate(Global.Data.GetNamedAssets<GameObject>(prefabName), this.transform).GetComponent<T>();
    }

    private void ttsConfigPanelStateChanged (bool arg0) {
        callback_ttsconfig?.Invoke(arg0);
    }

    private void createAccountInfoPanelInstance () {
        if (userPanel)
            return;

        GameObject obj = GameObject.Instantiate(Global.Data.GetNamedAssets<GameObject>(userProfileName), this.transform);
        obj.name = "evravel.gui.accountpanel";
        userPanel = obj.GetComponent<EvravelAccountInfoPanel>();
    }

    public static EvravelAccountCenter AccountCenter {
        get {
            if (!instance.accountCenter) {
                instance.accountCenter = instance.create<EvravelAccountCenter>(userCenterName);
                instance.accountCenter.name = "evravel.gui.accountcenter";
            }
            return instance.accountCenter;
        }
    }

    /// <summary>
    /// Returns null until displayTTSWindow has created the window.
    /// </summary>
    public static TextToSpeechWindow TTSWindow {
        get {
            return instance.ttsWindow;
        }
    }

    void displayTTSWindow (Action callback, string txt) {
        // When nobody is signed in, it asks for a login, shows nothing and does not store the
        // callback.
        if (EvravelLoginWindow.SigninedUser == null) {
            EvravelLoginWindow.NeedsLogin();
            return;
        }
        checkTTSWindowInstance();

        ttsWindow.SetContent(txt);
        ttsWindow.Active();
        ttsWindow.ApplyCallback = callback;
    }

    private void checkTTSWindowInstance () {
        if (!ttsWindow) {
            GameObject obj = GameObject.Instantiate(Global.Data.GetNamedAssets<GameObject>(ttsWindowName), this.transform);
            obj.name = "evravel.gui.tts";
            ttsWindow = obj.GetComponent<TextToSpeechWindow>();
        }
    }

    /// <summary>
    /// Cached in a static field, unlike the other windows, which are cached on the instance.
    /// </summary>
    static EvravelPurchaseWindow purchaseWindow;

    public static EvravelPurchaseWindow PurchaseWindow {
        get {
            if (!purchaseWindow) {
                instance.instantiatePurchaseWindow();
            }
            return purchaseWindow;
        }
    }




    public static void Purchase () {
        PurchaseWindow.Active();
        instance.activeTopMoustWindowMask();
    }

    private void instantiatePurchaseWindow () {
        purchaseWindow = this.create<EvravelPurchaseWindow>(purchaseWindowName);
        purchaseWindow.name = "evravel.user.purchase";
    }

    internal static void OpenPurchaseTTSPanel () {
        Purchase();
    }

    private void DestroyThisAndReturn () {
        // DestroyImmediate removes the duplicate at once instead of at the end of the frame.
        DestroyImmediate(this.gameObject);
    }

    private void InitializeSingleInstance () {
        DontDestroyOnLoad(this.gameObject);
        instance = this;
    }

    private void login () {
        activeTopMoustWindowMask();
        LoginWindow.Active();
        LoginWindow.Login();
    }

    /// <summary>
    /// Raises the mask and moves it behind every other child of this canvas.
    /// </summary>
    private void activeTopMoustWindowMask () {
        maskGraphic.gameObject.SetActive(true);
        maskGraphic.transform.SetAsFirstSibling();
    }

    public static EvravelLoginWindow LoginWindow {
        get {
            // The only accessor that tolerates a missing instance; it returns null in that case.
            if (!instance) {
                return null;
            }
            if (!instance.loginWindow) {
                GameObject obj = GameObject.Instantiate(Global.Data.GetNamedAssets<GameObject>(loginWindowName), instance.transform);
                obj.name = "evravel.gui.login.web";
                instance.loginWindow = obj.GetComponent<EvravelLoginWindow>();
                // Starts hidden; login() activates it when needed.
                instance.loginWindow.Deactive();
            }

            return instance.loginWindow;
        }
    }

    public static void ActiveMask () {
        instance?.activeTopMoustWindowMask();
    }



}
