/*
 * Checks VisionUpgradeWindow.SetOn with a newer version and with the running one. The host is
 * built inactive with its buttons and texts set, and after one frame the window is hidden. A newer
 * VersionDetail opens it with Upgrade and Ignore shown, the version line and a numbered change
 * list. The running version shows the up-to-date text and hides both buttons.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Vision.Module;
using Xunit;

[Collection("UnityEngine loop")]
public class UpgradeWindowTests
{
    [Fact]
    public void TheUpgradeWindowOffersANewerVersionWithAtMostNineChangesListedAndOtherwiseSaysItIsCurrent()
    {
        var host = new GameObject("upgrade", typeof(RectTransform));
        host.SetActive(false);
        var upgrade = host.AddComponent<VisionUpgradeWindow>();
        var window = UiKit.Add<VisionWindow>("window", host);
        upgrade.Upgrade = UiKit.Add<Button>("upgrade", window.gameObject);
        upgrade.Cancel = UiKit.Add<Button>("cancel", window.gameObject);
        upgrade.Ignore = UiKit.Add<Button>("ignore", window.gameObject);
        upgrade.VersionInfoText = UiKit.Add<Text>("version", window.gameObject);
        upgrade.DetailText = UiKit.Add<Text>("detail", window.gameObject);
        host.SetActive(true);
        try
        {
            EngineLoop.RunFrame(0.02f);
            Assert.False(window.gameObject.activeSelf);
            var running = VisionApp.Version;
            // Only Topic is raised, so the newer version differs from the running one by one step
            // in its second part.
            var newer = new VisionEditorVersion { Version = running.Version, Topic = running.Topic + 1, Mark = "beta" };
            var updates = Enumerable.Range(1, 12).Select(i => "change " + i).ToArray();
            VisionUpgradeWindow.SetOn(new VersionInfo.VersionDetail { version = newer, Updates = updates });
            Assert.True(window.gameObject.activeSelf);
            Assert.True(upgrade.Upgrade.gameObject.activeSelf);
            Assert.True(upgrade.Ignore.gameObject.activeSelf);
            Assert.EndsWith("最新版本：" + running.Version + "." + (running.Topic + 1) + ".0.0 beta", upgrade.VersionInfoText.text);
            // Splitting on both newline characters and dropping empty pieces counts lines whatever
            // line ending the text uses.
            var lines = upgrade.DetailText.text.Split(new[] { '\n', '\r' }, System.StringSplitOptions.RemoveEmptyEntries);
            // Twelve changes give nine numbered lines and a tenth line of dots.
            Assert.Equal(10, lines.Length);
            Assert.Equal("9. change 9", lines[8]);
            Assert.Equal("......", lines[9]);

            upgrade.Cancel.onClick.Invoke();
            Assert.False(window.gameObject.activeSelf);
            VisionUpgradeWindow.SetOn(new VersionInfo.VersionDetail { version = running, Updates = updates });
            Assert.False(upgrade.Upgrade.gameObject.activeSelf);
            Assert.False(upgrade.Ignore.gameObject.activeSelf);
            Assert.StartsWith("当前已是最新版本", upgrade.VersionInfoText.text);
        }
        finally
        {
            Object.DestroyImmediate(host);
        }
    }
}
