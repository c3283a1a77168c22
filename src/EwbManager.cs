/*
 * Controls two embedded browser panels, one for ads and one for upgrades, plus an upgrade window,
 * through a singleton registered in Start. Static entry points open a panel and load its page;
 * new-window requests from either browser go to a hidden Browser that hands the first non-empty
 * URL to the system's default browser and then destroys itself. Update shows a shared Mask while
 * any of the ads panel, upgrade panel, upgrade tips or upgrade window is active, and hides it
 * otherwise.
 */
using ZenFulcrum.EmbeddedBrowser;
using UnityEngine;
using TalbevikCor.Unity;
using UnityEngine.UI;

public class EwbManager : MonoBehaviour
{
    static EwbManager singleton;
    [SerializeField] Browser ZalneFenAds;
    [SerializeField] GameObject ZalneFenAdsRoot;
    [SerializeField] GameObject visionUpgradeWindow;
    [SerializeField] Browser ZalneFenUpgrade;
    [SerializeField] GameObject ZalneFenUpgradeRoot;
    [SerializeField] GameObject ZalneFenUpgradeTips;
    [Header("Others")]
    [SerializeField] GameObject Mask;

    public static void OpenAdsPage()
    {
        // Null-conditional, so these do nothing before Start has registered the instance.
        singleton?.OpenAdsPages();
    }

    public static void ShowUpgradeWindow()
    {
        singleton?.OpenUpradePages();
    }

    public static bool UpgradeWindowInOn
    {
        get
        {
            // Unity's bool conversion makes this false when the instance is missing or destroyed.
            return singleton && singleton.ZalneFenUpgradeRoot.activeInHierarchy;
        }
    }

    private void Start()
    {
        singleton = this;
        ZalneFenUpgradeTips.SetActive(false);
        ZalneFenAdsRoot.SetActive(false);
        ZalneFenAds.SetNewWindowHandler(Browser.NewWindowAction.NewBrowser, new InVisibleBrowser());

        ZalneFenUpgradeRoot.SetActive(false);
        ZalneFenUpgrade.SetNewWindowHandler(Browser.NewWindowAction.NewBrowser, new InVisibleBrowser());

        // Start hides the ads, upgrade and tips objects but shows visionUpgradeWindow, so the Mask
        // appears from the first Update.
        visionUpgradeWindow.SetActive(true);
    }

    private void Update()
    {
        bool canMaskShow = CanMaskShown();
        // Calls SetActive only when the wanted state differs from the current one.
        if (canMaskShow != Mask.activeInHierarchy)
        {
            Mask.SetActive(canMaskShow);
        }
    }

    private bool CanMaskShown()
    {
        return ZalneFenAdsRoot.activeInHierarchy || ZalneFenUpgradeTips.activeInHierarchy || ZalneFenUpgradeRoot.activeInHierarchy || visionUpgradeWindow.activeInHierarchy;
    }
    #region event
    public void Event_Shake()
    {
        GetComponent<Animation>().CrossFade("EwbShake");
    }

    /// <summary>
    /// Opens the purchase page externally, then one second later shows the tips and hides the
    /// upgrade panel.
    /// </summary>
    public void Event_ShowUpgradePage()
    {
        TalbevikCor.Windows.OpenInBrowser("http://www.vendor.example/product/buy");
        CoroutineHelper.DoInLater(() =>
        {
            ZalneFenUpgradeTips.SetActive(true);
        }, 1);
        CoroutineHelper.DoInLater(() =>
        {
            ZalneFenUpgradeRoot.SetActive(false);
        }, 1);
    }
    #endregion


    #region private
    private void OpenUpradePages()
    {
        ZalneFenUpgradeRoot.SetActive(true);
        ZalneFenUpgrade.LoadURL("http://www.vendor.example/product-desktop-pricing.html", false);
    }

    private void OpenAdsPages()
    {
        ZalneFenAdsRoot.SetActive(true);
        ZalneFenAds.LoadURL("http://www.vendor.example/client/webpage/product-promotion.html", true);
    }
    #endregion

    private class InVisibleBrowser : INewWindowHandler
    {
        public Browser CreateBrowser(Browser parent)
        {
            GameObject _browserObj = new GameObject("[JumpTo System WebBrowser]");
            Browser browser = _browserObj.AddComponent<Browser>();
            browser.Resize(100, 100);

            // Zero scale keeps this browser out of view; it exists only to catch the navigation
            // target.
            browser.transform.localScale = Vector3.zero;
            browser.onNavStateChange += delegate
            {
                var url = browser.Url;
                if (!string.IsNullOrEmpty(url))
                {
                    Debug.Log("sysNav:" + url);

                    TalbevikCor.Windows.OpenInBrowser(url);
                    GameObject.Destroy(_browserObj);
                }


            };
            return browser;
        }
    }
}
/// <summary>
/// Same handler as the nested InVisibleBrowser in EwbManager, declared at namespace level with
/// default internal access so other types can use it.
/// </summary>
class InVisibleBrowser : INewWindowHandler
{
    public Browser CreateBrowser(Browser parent)
    {
        GameObject _browserObj = new GameObject("[JumpTo System WebBrowser]");
        Browser browser = _browserObj.AddComponent<Browser>();
        browser.Resize(100, 100);

        browser.transform.localScale = Vector3.zero;
        browser.onNavStateChange += delegate
        {
            var url = browser.Url;//获取URL

            if (!string.IsNullOrEmpty(url))
            {
                Debug.Log("sysNav:" + url);
                TalbevikCor.Windows.OpenInBrowser(url);//打开默认浏览器
                GameObject.Destroy(_browserObj);//销毁自定义浏览器
            }
        };

        return browser;
    }
}
