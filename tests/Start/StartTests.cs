using System;
using System.Collections.Generic;
using System.IO;
using Battlehub.RTCommon;
using UnityEngine;
using Xunit;

public partial class StartTests
{
    [Fact]
    public void SetUpStartsTheEditor()
    {
        string[] seen = InOwnDomain<StartProbe>(probe => probe.Start());
        Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "IRTE", "Editor3D_3DSceneEditor", "initialised" }, seen);
    }

    // What the jobs look up is there, reached through the code's own lookups: a flag quick-created on the camera
    // timeline (its row, flag prefab and Data/Data's camera model), the properties panel's drawer for a colour
    // row, the login window behind the global canvas, a canvas layer created with a click and opened in the layer editor.
    [Fact]
    public void TheStartedEditorHoldsWhatTheJobsLookUp()
    {
        Assert.Equal(new[] { "flags 2", "color drawer", "login window", "wheel zooms", "layer editor" }, InOwnDomain<StartProbe>(probe => probe.LookUps()));
    }

    // A saved project opens through the project loader's scene, which loads the editor again; the old
    // editor's objects are gone before the new ones wake, and back on the home page the editor opens anew.
    [Fact]
    public void SavedProjectOpensInANewEditor()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vscene");
        try
        {
            string[] seen = InOwnDomain<StartProbe>(probe => probe.OpenProject(file));
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "saved",
                "Editor started", "Runtime Editor Init Finished", "Editor started", "Runtime Editor Init Finished" }, seen);
        }
        finally
        {
            File.Delete(file);
        }
    }

    // The start sets up statics and scenes of its own: it runs in an application domain of its own, so the
    // other tests' objects and settings don't meet it (but for the process's build scenes, put back after).
    // The update check that the program starts asks the resource stand-in, which has this version, unless
    // the test points the setting elsewhere.
    internal static string[] InOwnDomain<T>(Func<T, string[]> run) where T : MarshalByRefObject
    {
        AppDomain domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
        string scenes = Environment.GetEnvironmentVariable("VISION_BUILD_SCENES");
        using (Environment.GetEnvironmentVariable(ServerAddress.UpdateVariable) == null ? new ResourceStandIn("update/version.txt=1.1.8") : null)
        try
        {
            return run((T)domain.CreateInstanceAndUnwrap(typeof(T).Assembly.FullName, typeof(T).FullName));
        }
        finally
        {
            AppDomain.Unload(domain);
            Environment.SetEnvironmentVariable("VISION_BUILD_SCENES", scenes);
        }
    }

    public partial class StartProbe : MarshalByRefObject
    {
        protected readonly List<string> seen = new List<string>();
        protected string error;

        public StartProbe()
        {
            Application.logMessageReceived += (message, stack, type) =>
            {
                // the subtitle player's own note on a new project whose subtitle font preset is not chosen yet
                if (message == "NOT FONT FILE HERE ") return;
                // the layer editor's note when a drag selects the dragged image
                if (message == "请勿使用此方式执行内容选择") return;
                // a speech lane's note on its delete, and on a file without audio
                if (message == "Delete was called" || message == "Load an empty audio clip from file" || message.StartsWith("Cannot create an AudioClip")) return;
                if (type == LogType.Error || type == LogType.Exception) error = error ?? message;
                else if (message == "Editor started" || message.Contains("Runtime Editor Init Finished")) seen.Add(message.Contains("Runtime") ? "Runtime Editor Init Finished" : message);
            };
        }

        // the log lines looked for, what the editor resolves, and VAEditor's state; or the first error logged
        public string[] Start()
        {
            VisionStart.SetUp();
            if (!Frames(90)) return new[] { error };
            if (IOC.Resolve<IRTE>() != null) seen.Add("IRTE");
            if (VisionEditor.Editor.Get<Editor3D_3DSceneEditor>() != null) seen.Add(nameof(Editor3D_3DSceneEditor));
            // past its set-up: running, or paused once the 2D editor has the scene
            string state = UiKit.Get(UiKit.Get(typeof(VAEditor), "Editor"), "m_EditorState").ToString();
            seen.Add(state == "running" || state == "paused" ? "initialised" : state);
            return seen.ToArray();
        }

        public string[] LookUps()
        {
            VisionStart.SetUp();
            Frames(90);
            UiKit.Call(typeof(Timeline_Camera), "QuickCreatePoint", 2f, CameraFlag.Flash);
            Frames(5);
            var found = new List<string> { "flags " + UnityEngine.Object.FindObjectsOfType<Timeline_CameraFlag2>().Length };
            if (UiKit.Call(typeof(DynamicPropertiesDrawer), "GetDrawerPrefab", "color") is GaldaNixDrawer_Color) found.Add("color drawer");
            if (VisionGlobalCanvas.LoginWindow != null) found.Add("login window");
            // the wheel over the 3D view (its mask has the pointer) moves the camera
            Input.mousePosition = SceneMainRectToCamera.RectPosition + SceneMainRectToCamera.RectSize / 2;
            Vector3 before = Camera.main.transform.position;
            Input.SetAxis("Mouse ScrollWheel", 0.5f);
            Frames(2);
            Input.SetAxis("Mouse ScrollWheel", 0);
            if (Camera.main.transform.position != before) found.Add("wheel zooms");
            EditNewLayer();
            if (CanvasLayerEditor.ActiveCanvas != null) found.Add("layer editor");
            return Frames(5) ? found.ToArray() : new[] { error };
        }

        // a canvas layer created with the canvas tab's create button and a click in the view, selected with a second
        // click and opened with its floating menu's edit button
        protected CanvasLayerCustom EditNewLayer()
        {
            Input.mousePosition = SceneMainRectToCamera.RectPosition + SceneMainRectToCamera.RectSize / 2;
            Tab("canvas");
            Click((Component)UiKit.Get(UnityEngine.Object.FindObjectOfType<ResourcesPanelCanvas>(), "createDefaultCanvasLayer"));
            for (int click = 0; click < 2; click++)
            {
                Input.SetMouseButton(0, true);
                Frames(1);
                Input.SetMouseButton(0, false);
                Frames(15);
            }
            ((UnityEngine.UI.Button)UiKit.Get(UnityEngine.Object.FindObjectOfType<FloatingPanelVisionCanvasLayerOption>(), "editcanvas")).OnPointerClick(UiKit.Pointer());
            return UnityEngine.Object.FindObjectOfType<CanvasLayerCustom>();
        }

        public string[] OpenProject(string file)
        {
            VisionStart.SetUp();
            Frames(90);
            ProjectSaver.SetSaveFileName(file);
            ProjectSaver.SaveProject(false);
            if (File.Exists(file)) seen.Add("saved");
            UiKit.Call(typeof(Vision.MovieDirector.Editor), "OpenNewTemplate", file);
            Frames(90);
            // the File menu's item, clicked during a frame: the scene loads at its end, before another frame's scripts run
            TalbevikCor.Unity.CoroutineHelper.DoInLater(() => UiKit.Call(typeof(Vision.MovieDirector.Editor), "BackHomepage"), 0);
            return Frames(90) ? seen.ToArray() : new[] { error };
        }

        protected bool Frames(int count)
        {
            for (int i = 0; i < count && error == null; i++) EngineLoop.RunFrame(1 / 30f);
            return error == null;
        }
    }
}
