using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Form = System.Windows.Forms.Form;

// The started editor's message boxes, edit toolbar, view entries and lowest mask, used as a user does.
public class StartedEditorPartsTests
{
    // File > 导出场景-(VMAP) writes the chosen .vmap and says so; File > 导入场景-(VMAP) of it says how it went, and its
    // confirm frames the scene; cancelled, the import says that it was.
    [Fact]
    public void TheSceneExportAndImportShowTheirMessagesAndConfirmFramesTheScene()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vmap"), before = Environment.GetEnvironmentVariable("DISPLAY");
        // the file dialogs on a display of the test's own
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
                Environment.SetEnvironmentVariable("DISPLAY", before);
                display.Kill();
                File.Delete(file);
            }
        }
    }

    // A model selected and deleted with the edit toolbar's delete: its undo brings it back, its redo deletes it again;
    // undone, selected and deleted once more, its undo still brings it back.
    [Fact]
    public void TheToolbarDeletesAModelAndUndoesAndRedoesIt()
    {
        Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "hidden", "shown", "hidden", "shown", "hidden", "shown" },
            StartTests.InOwnDomain<Probe>(probe => probe.UndoRedo()));
    }

    // The navigation bar's entries, each labelled with its view's name; the background-music bar opened by its corner
    // button puts the lowest mask on, and a click on the mask closes the bar.
    [Fact]
    public void TheNavigationBarsEntriesCarryTheirNamesAndAClickOutsideClosesTheMusicBar()
    {
        Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "舞台 场景 镜头 输出", "bar True, mask True", "bar False, mask False" },
            StartTests.InOwnDomain<Probe>(probe => probe.Entries()));
    }

    public class Probe : StartTests.StartProbe
    {
        public string[] Entries()
        {
            VisionStart.SetUp();
            Frames(90);
            seen.Add(string.Join(" ", UnityEngine.Object.FindObjectsOfType<EditorViewEntryToggle>().OrderBy(e => e.transform.GetSiblingIndex())
                .Select(e => ((Text)UiKit.Get(e, "txtComponent")).text)));
            // a music added: its corner button shows, and opens the bar
            string music = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
            File.WriteAllBytes(music, AudioFileImportTests.Wav(8000, 8000));
            backgroundMusicUtility.AddBgm(music);
            UiKit.RunUntil(() => UnityEngine.Object.FindObjectOfType<backgroundMusicQuickButton>());
            File.Delete(music);
            var bar = GameObject.Find("[Editor Canvas]").GetComponentInChildren<backgroundMusicFloatingBar>(true);
            var mask = (Button)UiKit.Get(UnityEngine.Object.FindObjectOfType<VisionEditorLayoutTopmostLow>(), "lowestMask");
            foreach (Button button in new[] { (Button)UiKit.Get(UnityEngine.Object.FindObjectOfType<backgroundMusicQuickButton>(), "button"), mask })
            {
                button.OnPointerClick(UiKit.Pointer());
                Frames(30);
                seen.Add("bar " + bar.gameObject.activeInHierarchy + ", mask " + mask.gameObject.activeSelf);
            }
            return Frames(2) ? seen.ToArray() : new[] { error };
        }

        public string[] UndoRedo()
        {
            VisionStart.SetUp();
            Frames(90);
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".obj");
            File.WriteAllText(file, "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            NormalSceneObject3D model = null;
            Vision.MovieDirector.Editor.Importer.ImportFile(file, m => model = m, "box", "obj");
            Frames(3);
            File.Delete(file);
            var toolbar = UnityEngine.Object.FindObjectOfType<EditorButtons>();
            Action<string> press = button =>
            {
                ((Button)UiKit.Get(toolbar, button)).OnPointerClick(UiKit.Pointer());
                Frames(2);
                seen.Add(model.gameObject.activeSelf ? "shown" : "hidden");
            };
            foreach (string button in new[] { "Delete", "Undo", "Redo", "Undo", "Delete", "Undo" })
            {
                if (button == "Delete")
                {
                    VAEditor.Select(model.gameObject);
                    Frames(2);
                }
                press(button);
            }
            return Frames(2) ? seen.ToArray() : new[] { error };
        }

        public string[] ExportImport(string file)
        {
            VisionStart.SetUp();
            Frames(90);
            var box = GameObject.Find("[Editor Canvas]").GetComponentsInChildren<MessageBox>(true).Single(b => b.GetType() == typeof(MessageBox));
            Func<string> shown = () => box.gameObject.activeInHierarchy ? ((Text)UiKit.Get(box, "titlelabel")).text + ": " + ((Text)UiKit.Get(box, "label")).text : "hidden";
            Button ok = (Button)UiKit.Get(box, "comfirm");
            // the dialogs open in the folder they showed last (Mono keeps it in ~/.mono), which may be a test's folder
            // removed since: they would stop at a message box
            typeof(Form).Assembly.GetType("System.Windows.Forms.MWFConfig").GetMethod("SetValue").Invoke(null, new object[] { "FileDialog", "LastFolder", Path.GetTempPath() });
            Answer(file);
            Choose("文件", "导出场景-(VMAP)");
            seen.Add(shown());
            ok.OnPointerClick(UiKit.Pointer());
            seen.Add(shown());
            Answer(file);
            Choose("文件", "导入场景-(VMAP)");
            Frames(30);
            seen.Add(shown());
            Vector3 camera = Camera.main.transform.position;
            ok.OnPointerClick(UiKit.Pointer());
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
