/*
 * Builds an EwbManager with two embedded Browser windows, their roots, an upgrade window and a
 * mask, all as children of one root. It checks that the mask is shown exactly while a web window
 * is open, then opens the ads page and the upgrade window through static calls.
 */
using UnityEngine;
using Xunit;
using ZenFulcrum.EmbeddedBrowser;

public class EwbManagerTests
{
    [Fact]
    public void TheMaskCoversTheEditorWhileAnyWebWindowIsOpen()
    {
        var root = new GameObject("ewb");
        var manager = root.AddComponent<EwbManager>();
        // Local helper that makes a child of root while keeping its local transform values.
        GameObject Child(string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(root.transform, false);
            return go;
        }
        var adsRoot = Child("adsRoot");
        var ads = Child("ads").AddComponent<Browser>();
        var upgradeRoot = Child("upgradeRoot");
        var upgrade = Child("upgrade").AddComponent<Browser>();
        var upgradeWindow = Child("upgradeWindow");
        var mask = Child("mask");
        UiKit.Set(manager, "ZalneFenAds", ads);
        UiKit.Set(manager, "ZalneFenAdsRoot", adsRoot);
        UiKit.Set(manager, "ZalneFenUpgrade", upgrade);
        UiKit.Set(manager, "ZalneFenUpgradeRoot", upgradeRoot);
        UiKit.Set(manager, "ZalneFenUpgradeTips", Child("tips"));
        UiKit.Set(manager, "visionUpgradeWindow", upgradeWindow);
        UiKit.Set(manager, "Mask", mask);
        try
        {
            EngineLoop.RunFrame();
            Assert.False(adsRoot.activeSelf);
            Assert.True(mask.activeSelf);        // the upgrade window starts open
            // Closing the only open window lets the mask hide on the next frame.
            upgradeWindow.SetActive(false);
            EngineLoop.RunFrame();
            Assert.False(mask.activeSelf);

            EwbManager.OpenAdsPage();
            EngineLoop.RunFrame();
            Assert.True(adsRoot.activeSelf && mask.activeSelf);
            // Only the path at the end of the browser's Url is checked.
            Assert.EndsWith(".example/client/webpage/product-promotion.html", ads.Url);
            Assert.False(EwbManager.UpgradeWindowInOn);
            EwbManager.ShowUpgradeWindow();
            // The static UpgradeWindowInOn goes from false to true on ShowUpgradeWindow, with no
            // frame in between.
            Assert.True(EwbManager.UpgradeWindowInOn);
        }
        finally
        {
            Object.DestroyImmediate(root);
        }
    }
}
