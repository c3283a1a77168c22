/*
 * Each test runs the started editor in a domain of its own through Probe, a StartProbe that sets
 * the editor up, lets 90 frames pass, then acts as a user would: Choose clicks menus and Type ends
 * edits in number fields. Each probe method returns what it observed, or the single recorded error
 * string instead, and the test compares that array. The temp path is shared: Menu saves the
 * project to it, while ModelRows writes a one-triangle OBJ there to import; both delete it
 * afterwards.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// From the started editor (each in a domain of its own, as the start's tests): the main menu, the model's
// transform and scale rows, and the sun's intensity row.
public class EditorMenuAndRowsTests
{
    [Fact]
    public void TheFileMenuSavesTheProjectHelpChecksForUpdatesAndQuitRaisesQuitting()
    {
        Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "saved", "update window", "quitting" }, StartTests.InOwnDomain<Probe>(p => p.Menu()));
    }

    [Fact]
    public void TypingAPositionAndAScaleInTheSelectedModelsRowsMovesAndScalesIt()
    {
        Assert.Equal(new[] { "(2.00, 0.00, -1.00)", "(3.00, 3.00, 3.00)" }, StartTests.InOwnDomain<Probe>(p => p.ModelRows()));
    }

    [Fact]
    public void TheSunsIntensityRowAt150LeavesIntensity1Point5SavedInTheProject()
    {
        Assert.Equal(new[] { "1.5", "1.5" }, StartTests.InOwnDomain<Probe>(p => p.Intensity()));
    }

    public class Probe : StartTests.StartProbe
    {
        /// <summary>
        /// A fresh path per Probe, so one run's saved project or imported model cannot be mistaken
        /// for another's.
        /// </summary>
        readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vscene");

        public string[] Menu()
        {
            VisionStart.SetUp();
            Frames(90);
            Application.quitting += () => seen.Add("quitting");
            using (new ResourceStandIn("update/version.txt=9.1.0.0"))
            {
                Frames(2);
                ProjectSaver.SetSaveFileName(file);
                Choose("文件", "保存项目");
                if (File.Exists(file)) seen.Add("saved");
                Choose("帮助", "检查更新");
                // The update window appears only after the check has run, so the loop waits for it
                // instead of counting a fixed number of frames.
                UiKit.RunUntil(() => VisionGlobalCanvas.UpgradeWindow.gameObject.activeSelf);
                if (VisionGlobalCanvas.UpgradeWindow.gameObject.activeSelf) seen.Add("update window");
                // The handler attached before the block adds "quitting" to seen if this item
                // raises Application.quitting.
                Choose("文件", "退出");
            }
            File.Delete(file);
            return error == null ? seen.ToArray() : new[] { error };
        }

        // a click on the top menu's button, then on the item the popup menu lists
        static void Choose(string menu, string item)
        {
            // Menu buttons and popup items are matched by their GameObject names, which are the
            // Chinese captions; First throws if no name matches.
            GameObject.Find("[Main Menu]").GetComponentsInChildren<Button>().First(b => b.name == menu).onClick.Invoke();
            UnityEngine.Object.FindObjectOfType<VisionPopupMenu>().GetComponentsInChildren<VisionPopupMenuItem>()
                .First(i => i.name == item).GetComponent<Button>().onClick.Invoke();
        }

        public string[] ModelRows()
        {
            VisionStart.SetUp();
            Frames(90);
            var panel = UnityEngine.Object.FindObjectOfType<DynamicPropertiesDrawer>();
            File.WriteAllText(file, "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n");
            NormalSceneObject3D model = null;
            // The import hands back the model through its callback; model is still null if the
            // callback has not run by the time SetOn is called.
            Vision.MovieDirector.Editor.Importer.ImportFile(file, m => model = m, "box", "obj");
            Frames(2);
            panel.SetOn(model);
            var position = (GaldaNixDrawer_NumberField[])UiKit.Get(panel.GetComponentInChildren<GaldaNixDrawer_Transform>(), "position");
            // Typing x = 2 and z = -1 leaves y at 0, giving the expected (2.00, 0.00, -1.00); the
            // single user-range field set to 3 is expected to give a scale of 3 on all three axes.
            Type(position[0], "2");
            Type(position[2], "-1");
            Type((GaldaNixDrawer_NumberField)UiKit.Get(panel.GetComponentInChildren<GaldaNixDrawer_UserRange>(), "field"), "3");
            Frames(2);
            File.Delete(file);
            return error == null ? new[] { model.transform.localPosition.ToString(), model.transform.localScale.ToString() } : new[] { error };
        }

        public string[] Intensity()
        {
            VisionStart.SetUp();
            Frames(90);
            var panel = UnityEngine.Object.FindObjectOfType<DynamicPropertiesDrawer>();
            panel.SetOn();
            // The test expects 150 in this row to give an intensity of 1.5, both on the main light
            // and in the project's lighting.
            Type((GaldaNixDrawer_NumberField)UiKit.Get(panel.GetComponentInChildren<GaldaNixDrawer_Range>(), "field"), "150");
            Frames(2);
            // 改动的钩子 (ReloadLightDetails) 从工程的值重设灯光
            return error == null ? new[] { MD_GlobalLighting.Light.MainLight.intensity.ToString(), Vision.MovieDirector.Editor.Project.GlobalLighting.light.intensity.ToString() } : new[] { error };
        }

        // typed into the number's input, then the edit ends
        static void Type(GaldaNixDrawer_NumberField number, string text)
        {
            var input = (InputField)UiKit.Get(number, "input");
            input.text = text;
            // Setting text does not raise onEndEdit, so it is invoked by hand; the drawers act on
            // the end of the edit.
            input.onEndEdit.Invoke(text);
        }
    }
}
