/*
 * Each test makes a working folder of its own, writes its input files there, and has a probe start
 * the editor and drive it with simulated frames, pointer and keys. The probe reports what it saw
 * as short strings for the test to compare. The probe is a MarshalByRefObject, so calls to it
 * cross into the editor's domain by reference. From the moment the probe is built, it collects
 * every error and exception logged, except one message. Any probe method that saw such a message
 * returns those messages instead of its own findings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Run from the started editor (VisionStart, in an application domain of its own) in a working folder of the test's own.
public class StartedJoinsTests
{
    /// <summary>
    /// A unit cube in Wavefront text: eight corners and six quad faces, with 1-based vertex
    /// indexes.
    /// </summary>
    const string Cube = "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nv 1 0 1\nv 1 1 1\nv 0 1 1\n" +
        "f 1 2 3 4\nf 5 8 7 6\nf 1 5 6 2\nf 2 6 7 3\nf 3 7 8 4\nf 5 1 4 8\n";
    /// <summary>
    /// A pyramid with a 2×2 square base on y = 0 and its apex at (1, 3, 1): one base quad and four
    /// triangles.
    /// </summary>
    const string Pyramid = "v 0 0 0\nv 2 0 0\nv 2 0 2\nv 0 0 2\nv 1 3 1\nf 1 2 3 4\nf 1 2 5\nf 2 3 5\nf 3 4 5\nf 4 1 5\n";

    /// <summary>
    /// Relative paths such as "Runtime Log" and "Data_RT/Fonts" resolve inside the new folder,
    /// because that folder becomes the process's current directory for the run.
    /// </summary>
    static string[] InFolder(Func<Probe, string, string[]> run)
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "startedjoins_" + Path.GetRandomFileName())).FullName;
        string cwd = Environment.CurrentDirectory;
        Environment.CurrentDirectory = dir;
        try { return StartTests.InOwnDomain<Probe>(probe => run(probe, dir)); }
        finally
        {
            // The old directory is restored before the delete, so the folder is no longer current
            // when it is removed; this also happens when the run throws.
            Environment.CurrentDirectory = cwd;
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void TwoModelsFromTheImportWindowStayWhereTheDeployerPutsThem()
    {
        string[] seen = InFolder((probe, dir) =>
        {
            File.WriteAllText(Path.Combine(dir, "cube.obj"), Cube);
            File.WriteAllText(Path.Combine(dir, "pyramid.obj"), Pyramid);
            return probe.ImportModels(Path.Combine(dir, "cube.obj"), Path.Combine(dir, "pyramid.obj"));
        });
        // Each model sits at the ground point under the pointer, and the import window has closed.
        Assert.Equal(new[] { "cube placed", "pyramid placed", "window closed" }, seen);
    }

    [Fact]
    public void AModelTileDraggedTwiceOntoEmptyGroundLandsWhereDropped()
    {
        using (var server = new ResourceStandIn("model3d/植物/草.zip=grass", "fsv.0/植物/草.zip=grass"))
        using (var model = new Ionic.Zip.ZipFile())
        using (var picture = new System.Drawing.Bitmap(4, 4))
        {
            // The chair's zip holds the cube as model.obj, with a picture of the same name saved
            // beside it.
            string zip = Directory.CreateDirectory(Path.Combine(server.Folder, "fsv.model", "家具")).FullName + "/椅子.zip";
            model.AddEntry("model.obj", Cube);
            model.Save(zip);
            picture.Save(Path.ChangeExtension(zip, ".png"));
            // Both drops of the chair's tile must land at their own ground points.
            Assert.Equal(new[] { "椅子 placed", "椅子 placed" }, InFolder((probe, dir) => probe.DropTile()));
        }
    }

    [Fact]
    public void TheSelectorListsTheBundledFontsAndAPickedOneGoesToTheText()
    {
        string[] seen = InFolder((probe, dir) =>
        {
            // The fonts exist only as named files; the selector is expected to list them by file
            // name.
            string fonts = Directory.CreateDirectory(Path.Combine(dir, "Data_RT", "Fonts")).FullName;
            File.WriteAllBytes(Path.Combine(fonts, "楷体.ttf"), new byte[4]);
            File.WriteAllBytes(Path.Combine(fonts, "Serif.otf"), new byte[4]);
            return probe.PickFont();
        });
        // Ordinal order puts "Serif" before the CJK name; next comes the picked font's name, then
        // the selector's state.
        Assert.Equal(new[] { "Serif.otf_en", "楷体.ttf_en", "楷体.ttf", "selector closed" }, seen);
    }

    [Fact]
    public void TheRunWritesItsLogLinesAndItsErrorsToTheRuntimeLogFolder()
    {
        string[] seen = InFolder((probe, dir) => probe.Log());
        // "Edit" is the AppState value expected once the editor is up.
        Assert.Equal(new[] { "Edit", "log: Editor started", "err: the error", "err: the exception" }, seen);
    }

    public class Probe : MarshalByRefObject
    {
        readonly List<string> errors = new List<string>();

        public Probe()
        {
            // Subscribed in the constructor, so it also catches messages logged during
            // VisionStart.SetUp.
            Application.logMessageReceived += (message, stack, type) =>
            {
                // the subtitle player's own note on a new project whose subtitle font preset is not chosen yet
                if ((type == LogType.Error || type == LogType.Exception) && message != "NOT FONT FILE HERE ") errors.Add(message);
            };
        }

        // File > 导入模型 for each file, the window's import button, then a click where the deployer has brought the model
        public string[] ImportModels(params string[] files)
        {
            VisionStart.SetUp();
            // Ninety frames of 1/30 s each is three simulated seconds.
            Frames(90);
            var window = (VisionModelImportor)UiKit.Get(typeof(VisionModelImportor), "singleton");
            var import = (Button)UiKit.Get(window, "importButton");

            var placed = new List<(string name, Vector3 at)>();
            // The camera looks 30° down, and the pointer stays at the view's centre for every
            // import.
            Camera.main.transform.eulerAngles = new Vector3(30, 0, 0);
            Input.mousePosition = SceneMainRectToCamera.RectPosition + SceneMainRectToCamera.RectSize / 2;
            foreach (var file in files)
            {
                // Each model gets a camera shifted 3 units along x, so the first model uses x = 0
                // and the second uses x = 3.
                Camera.main.transform.position = new Vector3(placed.Count * 3, 4, -6);
                VisionModelImportor.LoadModelFile(file);
                Frames(5);
                import.onClick.Invoke();
                Frames(10);
                // The expected spot is where the pointer's ray meets the y = 0 plane, raised by
                // 0.01. If the pointer is at the camera's centre, the first camera at (0, 4, -6)
                // meets the ground 8 units along the ray, at z ≈ 0.93.
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                new Plane(Vector3.up, Vector3.zero).Raycast(ray, out float enter);
                placed.Add((Path.GetFileNameWithoutExtension(file), ray.GetPoint(enter) + new Vector3(0, 0.01f, 0)));
                // The button is held for one frame and then released; this click is what places
                // the model.
                Input.SetMouseButton(0, true);
                Frames(1);
                Input.SetMouseButton(0, false);
                Frames(2);
            }
            Frames(30);
            // A model is found by its file name and counts as placed within 0.001 of the expected
            // point.
            var seen = placed.Select(p => GameObject.Find(p.name) is GameObject model && Vector3.Distance(model.transform.position, p.at) < 0.001f
                ? p.name + " placed" : p.name + " not placed").ToList();
            seen.Add(window.gameObject.activeSelf ? "window open" : "window closed");
            return errors.Count == 0 ? seen.ToArray() : errors.ToArray();
        }

        // the 3D objects panel's tile clicked (the model downloads and is placed), then dragged over the view and dropped twice where no collider is
        public string[] DropTile()
        {
            VisionStart.SetUp();
            Frames(90);
            UiKit.RunUntil(() => Vision.MovieDirector.Editor.Resource.repo.Get<ResourceContentAnimzAsset>().Length == 1);
            // The search includes inactive children, since the panel is only shown afterwards.
            var panel = GameObject.Find("[Editor Canvas]").GetComponentInChildren<ResourcesPanel3DObjects>(true);
            panel.Show();
            Frames(2);
            var tile = panel.GetComponentInChildren<ResourcesPanel3DObjectClip>();
            // The first click downloads the model and places it; that gives the single scene
            // object waited for.
            tile.OnPointerDown(UiKit.Pointer());
            tile.OnPointerClick(UiKit.Pointer());
            UiKit.RunUntil(() => VAEditor.SceneObjectMonos.Count == 1);
            // The camera moves to x = 10 so the drops fall away from the first model.
            Camera.main.transform.position = new Vector3(10, 4, -6);
            Camera.main.transform.eulerAngles = new Vector3(30, 0, 0);
            var seen = new List<string>();
            // The drops land 150 px left and right of the view's centre, and 50 px below it.
            foreach (var x in new[] { -150, 150 })
            {
                tile.OnPointerDown(UiKit.Pointer());
                tile.OnBeginDrag(UiKit.Pointer());
                Input.mousePosition = SceneMainRectToCamera.RectPosition + SceneMainRectToCamera.RectSize / 2 + new Vector2(x, -50);
                tile.OnDrag(UiKit.Pointer());
                tile.OnEndDrag(UiKit.Pointer());
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                new Plane(Vector3.up, Vector3.zero).Raycast(ray, out float enter);
                // The scene holds the first model plus one per drop. For the first drop,
                // seen.Count is 0: the code waits for 2 objects and checks index 1.
                UiKit.RunUntil(() => VAEditor.SceneObjectMonos.Count == seen.Count + 2);
                var model = VAEditor.SceneObjectMonos[seen.Count + 1];
                // A drop is expected 0.05 above the ground, where the import window's placement
                // uses 0.01.
                seen.Add(model.name + (Vector3.Distance(model.transform.position, ray.GetPoint(enter) + Vector3.up * 0.05f) < 0.001f ? " placed" : " at " + model.transform.position));
            }
            return errors.Count == 0 ? seen.ToArray() : errors.ToArray();
        }

        // the started editor's font selector, bundled fonts only; the text's font row opens it with the text's property as the one to set
        public string[] PickFont()
        {
            // Set before SetUp, so the selector is filled with bundled fonts only.
            Vision.MovieDirector.Editor.Setting.UsingSystemFontOs = false;
            VisionStart.SetUp();
            Frames(90);
            var selector = VAeditorFontSelector.instance;
            // Only active buttons count as listed fonts.
            var items = ((GridLayoutGroup)UiKit.Get(selector, "layout")).GetComponentsInChildren<Button>(true).Where(b => b.gameObject.activeSelf).ToArray();
            var text = UiKit.Add<TMPro.TextMeshProUGUI>("title");
            var property = new GaldaNix_TextInfo(text);
            // The selector's callback passes the picked font info to the property's SetFontFile.
            UiKit.Call(selector, "SetOn", (Action<UnityFontInfo>)(info => UiKit.Call(property, "SetFontFile", info)));
            items.Single(b => b.name.StartsWith("楷体")).onClick.Invoke();
            var seen = items.Select(b => b.name).OrderBy(n => n, StringComparer.Ordinal).ToList();
            seen.Add(text.font.name);
            seen.Add(selector.gameObject.activeSelf ? "selector open" : "selector closed");
            return errors.Count == 0 ? seen.ToArray() : errors.ToArray();
        }

        // the started editor's state, its log line in lwlog_*, and in err_* an error and an exception that deletes cause
        public string[] Log()
        {
            VisionStart.SetUp();
            Frames(90);
            // The err log checks below expect the null delete to give the error and the plain
            // object to give the exception.
            Vision.MovieDirector.Editor.RuntimeEditor.Delete(null);
            Vision.MovieDirector.Editor.RuntimeEditor.Delete(new GameObject("plain"));
            // Single requires exactly one file per pattern and throws otherwise.
            string Read(string pattern) => File.ReadAllText(Directory.GetFiles("Runtime Log", pattern).Single());
            string log = Read("lwlog_*.log"), err = Read("err_*.log");
            return new[]
            {
                VisionApp.AppState.ToString(),
                log.Contains("Editor started") ? "log: Editor started" : log,
                err.Contains("Error\t") && err.Contains("Can not delete an empty object") ? "err: the error" : err,
                err.Contains("Exception\t") && err.Contains("无法处理类型 :GameObject") ? "err: the exception" : err,
            };
        }

        static void Frames(int count)
        {
            // Each frame advances a fixed 1/30 s, whatever real time passes.
            for (int i = 0; i < count; i++) EngineLoop.RunFrame(1 / 30f);
        }
    }
}
