using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using ZenFulcrum.EmbeddedBrowser;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class GreyMaskTests
    {
        static T Closed<T>(string name, GameObject parent) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.SetActive(false);
            go.transform.SetParent(parent.transform, false);
            return go.AddComponent<T>();
        }

        [Fact]
        public void TheGreyMaskGoesBehindTheWindowsAndClearsOnceNoneIsOpenAndOnlyOneGlobalCanvasIsKept()
        {
            var instance = typeof(VisionGlobalCanvas).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
            var before = instance.GetValue(null);
            instance.SetValue(null, null);
            var canvas = UiKit.Add<VisionGlobalCanvas>("global canvas");
            var mask = UiKit.Add<Image>("mask", canvas.gameObject);
            UiKit.Set(canvas, "maskGraphic", mask);
            // 已经建好 (关着) 的登录与通知窗口, 免得从资源里再实例化
            UiKit.Set(canvas, "loginWindow", Closed<EvravelLoginWindow>("login", canvas.gameObject));
            UiKit.Set(canvas, "telvarelNotificationWindow", Closed<EvravelNotificationWindow>("notification", canvas.gameObject));
            var upgrade = Closed<UpdateCheckWindow>("upgrade", canvas.gameObject);
            UiKit.Set(upgrade, "browser", UiKit.Add<Browser>("browser", upgrade.gameObject));
            UiKit.Set(upgrade, "updateButton", UiKit.Add<Button>("update", upgrade.gameObject));
            UiKit.Set(upgrade, "cancelButton", UiKit.Add<Button>("cancel", upgrade.gameObject));
            UiKit.Set(upgrade, "downloadPanel", UiKit.Add<UpdateDownloadWindow>("download", upgrade.gameObject));
            UiKit.Set(canvas, "upgradeWindow", upgrade);
            GameObject second = null;
            try
            {
                Assert.Same(canvas, instance.GetValue(null));
                second = new GameObject("second canvas", typeof(RectTransform));
                second.AddComponent<VisionGlobalCanvas>();
                Assert.True(second == null);
                Assert.Same(canvas, instance.GetValue(null));

                upgrade.Active();
                VisionGlobalCanvas.ActiveMask();
                Assert.True(mask.gameObject.activeSelf);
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
                instance.SetValue(null, before);
            }
        }
    }
}
