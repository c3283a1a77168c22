/*
 * Shows the result of an upgrade check in a window. The static SetOn opens the single instance
 * registered in Start and fills it from a VersionDetail. If the fetched version is newer than the
 * running one, both versions and the change list appear with Upgrade and Ignore buttons. Otherwise
 * those buttons are hidden and an up-to-date message is shown. Ignore stores the version through
 * objectDao before closing.
 */
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class VisionUpgradeWindow : MonoBehaviour
{
    public Vision.Module.VisionEditorVersion Version { get; private set; }
    private static VisionUpgradeWindow single;
    private VisionWindow windows;
    public Button Upgrade, Cancel, Ignore;
    public Text VersionInfoText, DetailText;
    void Start()
    {
        windows = GetComponentInChildren<VisionWindow>();
        Upgrade.onClick.AddListener(UpgradeProgram);
        Cancel.onClick.AddListener(CloseWindow);
        Ignore.onClick.AddListener(IgnoreThisVersion);
        // SetOn depends on this static, so it works only after Start and before OnDestroy.
        single = this;
        windows.Close();
    }

    private void setOn(VersionInfo.VersionDetail obj)
    {
        windows.Open();
        Version = obj.version;
        UpdataPanel(obj.Updates);
    }

    private void UpdataPanel(string[] updates)
    {
        // Uses VisionEditorVersion's > operator against the running version to choose between the
        // two panel layouts.
        var canUpgrade = Version > VisionApp.Version;
        Upgrade.gameObject.SetActive(canUpgrade);
        Ignore.gameObject.SetActive(canUpgrade);
        if (!canUpgrade)
        {
            VersionInfoText.text = "当前已是最新版本:\n" + Version.ToString();
            DetailText.text = string.Format(
                "当前版本是 {0};已 经是官网最新的版本， 如果您遇到功 能不正常或者其他问题，欢迎加入我们官方QQ群(100000000), 或者联系我们的 客服。",
                Version.ToString());
        }
        else
        {
            var old = VisionApp.Version;
            var v0 = string.Format("当前版本：{0}.{1}.{2}.{3} {4}",
                old.Version, old.Topic, old.Fixed, old.Patch, old.Mark);
            old = Version;
            var v1 = string.Format("最新版本：{0}.{1}.{2}.{3} {4}",
                old.Version, old.Topic, old.Fixed, old.Patch, old.Mark);
            VersionInfoText.text = string.Format("{0}\n{1}", v0, v1);
            var sb = new StringBuilder();
            // Shows at most ten lines: entries 1 to 9 are numbered, and with ten or more updates
            // the tenth line is "......" instead of the tenth entry. E.g. 12 updates give 9
            // numbered lines and the ellipsis, while 5 give 5 numbered lines.
            var n = Mathf.Min(updates.Length, 10);
            for (var i = 0; i < n; i++)
            {
                if (i != 9)
                    sb.AppendLine(string.Format("{0}. {1}", i + 1, updates[i]));
                else
                    sb.AppendLine("......");
            }
            DetailText.text = sb.ToString();
        }
    }

    private void IgnoreThisVersion()
    {
        // Inserts the version as a row in the local database through the shared connection.
        objectDao.Add(Version);
        CloseWindow();
    }

    private void CloseWindow()
    {
        windows.Close();
    }

    private void UpgradeProgram()
    {
        TalbevikCor.Windows.OpenInBrowser("http://www.vision.example/download");
    }

    void OnDestroy()
    {
        single = null;
    }
    public static void SetOn(VersionInfo.VersionDetail obj)
    {
        single.setOn(obj);
    }
}
