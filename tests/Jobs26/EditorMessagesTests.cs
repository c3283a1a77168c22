using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Form = System.Windows.Forms.Form;

// The started editor's message boxes, edit toolbar and view entries, used as a user does.
public class EditorMessagesTests
{
    // File > 导出场景-(VMAP) writes the chosen .vmap and says so; File > 导入场景-(VMAP) of it says how it went, and its
    // confirm frames the scene; cancelled, the import says that it was.
    [Fact]
    public void TheSceneExportAndImportShowTheirMessagesAndConfirmFramesTheScene()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vmap");
        using (Process display = Process.Start(new ProcessStartInfo("Xvfb", "-displayfd 1 -nolisten tcp") { UseShellExecute = false, RedirectStandardOutput = true }))
        {
            Environment.SetEnvironmentVariable("DISPLAY", ":" + display.StandardOutput.ReadLine());
            try
            {
                Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "通知: 导出成功", "hidden", "VMAP导入通知: 导入完成,成功:1,失败:0", "framed", "通知: 用户取消导入3D场景" },
                    StartTests.InOwnDomain<Probe>(probe => probe.ExportImport(file)));
            }
            finally
            {
                Environment.SetEnvironmentVariable("DISPLAY", null);
                display.Kill();
                File.Delete(file);
            }
        }
    }

    public class Probe : StartTests.StartProbe
    {
        public string[] ExportImport(string file)
        {
            VisionStart.SetUp();
            if (!Frames(90)) return new[] { error };
            var box = GameObject.Find("[Editor Canvas]").GetComponentsInChildren<MessageBox>(true).Single(b => b.GetType() == typeof(MessageBox));
            Func<string> shown = () => box.gameObject.activeInHierarchy ? ((Text)UiKit.Get(box, "titlelabel")).text + ": " + ((Text)UiKit.Get(box, "label")).text : "hidden";
            Button ok = (Button)UiKit.Get(box, "comfirm");
            Answer(file);
            Choose("文件", "导出场景-(VMAP)");
            seen.Add(shown());
            ok.onClick.Invoke();
            seen.Add(shown());
            Answer(file);
            Choose("文件", "导入场景-(VMAP)");
            Frames(30);
            seen.Add(shown());
            Vector3 camera = Camera.main.transform.position;
            ok.onClick.Invoke();
            Frames(30);
            seen.Add(Camera.main.transform.position != camera ? "framed" : "not framed");
            Answer(null);
            Choose("文件", "导入场景-(VMAP)");
            seen.Add(shown());
            return Frames(2) ? seen.ToArray() : new[] { error };
        }

        // the next file dialog, once shown, given the file (its OK), or cancelled
        static void Answer(string file)
        {
            EventHandler idle = null;
            idle = (s, e) =>
            {
                Form dialog = System.Windows.Forms.Application.OpenForms.Cast<Form>().FirstOrDefault();
                if (dialog == null) return;
                System.Windows.Forms.Application.Idle -= idle;
                var controls = dialog.Controls.Cast<System.Windows.Forms.Control>();
                controls.OfType<System.Windows.Forms.ComboBox>().First(c => c.DropDownStyle == System.Windows.Forms.ComboBoxStyle.DropDown).Text = file;
                controls.OfType<System.Windows.Forms.Button>().First(b => b.Text != "Help" && b.Text == "Cancel" == (file == null)).PerformClick();
            };
            System.Windows.Forms.Application.Idle += idle;
        }

        // a click on the top menu's button, then on the item the popup menu lists
        static void Choose(string menu, string item)
        {
            GameObject.Find("[Main Menu]").GetComponentsInChildren<Button>().First(b => b.name == menu).onClick.Invoke();
            UnityEngine.Object.FindObjectOfType<VisionPopupMenu>().GetComponentsInChildren<VisionPopupMenuItem>()
                .First(i => i.name == item).GetComponent<Button>().onClick.Invoke();
        }
    }
}
