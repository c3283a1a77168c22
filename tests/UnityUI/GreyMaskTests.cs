/*
 * Checks VisionGlobalCanvas as a single shared canvas that manages a grey mask. The static
 * instance is saved and cleared so the new canvas claims it, and its window fields get closed
 * windows built here. A second canvas destroys itself. Once activated, the mask sits first among
 * its siblings, stays on while the update window is open, and turns off in the frame after that
 * window closes.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenFulcrum.EmbeddedBrowser;

[Collection("UnityEngine loop")]
public class GreyMaskTests
{
    [Fact]
    public void TheGreyMaskGoesBehindTheWindowsAndClearsOnceNoneIsOpenAndOnlyOneGlobalCanvasIsKept()
    {
        // the canvas's start-up checks ask the stand-in: no newer version, no notification
        var server = new ResourceStandIn("update/version.txt=1.1.8");
        var before = UiKit.Get(typeof(VisionGlobalCanvas), "instance");
        UiKit.Set(typeof(VisionGlobalCanvas), "instance", null);
        var canvas = UiKit.Add<VisionGlobalCanvas>("global canvas");
        // Builds an inactive window under the canvas and stores it in the canvas field of the
        // given name. Because the object is inactive, Unity holds back its Awake until it is
        // shown.
        T Closed<T>(string field) where T : Component
        {
            var go = new GameObject(field, typeof(RectTransform));
            go.SetActive(false);
            go.transform.SetParent(canvas.transform, false);
            var window = go.AddComponent<T>();
            UiKit.Set(canvas, field, window);
            return window;
        }
        // The mask is a child of the canvas, so its sibling index decides whether it draws behind
        // the windows.
        var mask = UiKit.Add<Image>("mask", canvas.gameObject);
        UiKit.Set(canvas, "maskGraphic", mask);
        // 已经建好 (关着) 的窗口, 免得从资源里再实例化
        Closed<EvravelLoginWindow>("loginWindow");
        Closed<EvravelNotificationWindow>("telvarelNotificationWindow");
        var upgrade = Closed<UpdateCheckWindow>("upgradeWindow");
        UiKit.Set(upgrade, "browser", UiKit.Add<Browser>("browser", upgrade.gameObject));
        foreach (var button in new[] { "updateButton", "cancelButton" }) UiKit.Set(upgrade, button, UiKit.Add<Button>(button, upgrade.gameObject));
        UiKit.Set(upgrade, "downloadPanel", UiKit.Add<UpdateDownloadWindow>("download", upgrade.gameObject));
        try
        {
            var second = new GameObject("second canvas", typeof(RectTransform));
            second.AddComponent<VisionGlobalCanvas>();
            // Unity's == reports a destroyed object as null, so this shows the second canvas
            // removed itself.
            Assert.True(second == null);
            Assert.Same(canvas, UiKit.Get(typeof(VisionGlobalCanvas), "instance"));

            // the start-up check closes the update window first
            EngineLoop.RunFrame(0.02f);
            upgrade.Active();
            VisionGlobalCanvas.ActiveMask();
            Assert.Equal(0, mask.transform.GetSiblingIndex());
            EngineLoop.RunFrame(0.02f);
            Assert.True(mask.gameObject.activeSelf);
            upgrade.Deactive();
            EngineLoop.RunFrame(0.02f);
            Assert.False(mask.gameObject.activeSelf);
        }
        finally
        {
            Object.DestroyImmediate(canvas.gameObject);
            // The saved instance is put back so that later tests see the static field unchanged.
            UiKit.Set(typeof(VisionGlobalCanvas), "instance", before);
            server.Dispose();
        }
    }
}
