using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The static 3D scene (the 场景 view's models) kept by a project's save, and a saved project deployed as a stage from
// the scene tab's remote stage panel.
[Collection("UnityEngine loop")]
public class StaticSceneTests
{
    // Two remote models dropped while the 场景 view is on, the project saved into the stage library (and an empty one
    // before them) and opened again: the models are back at their places. In a new editor the stage panel deploys the
    // empty project: nothing is placed and the user is told (the harmless mistake); then the saved one: its models; then,
    // over a selected model of its own, the saved one again, the old scene unloaded: its models in their place.
    [Fact]
    public void TheStaticSceneComesBackWithItsProjectAndAsADeployedStage()
    {
        using (var server = new ResourceStandIn())
        {
            foreach (var library in new[] { "fsv.model", "model3d", "fsv.skybox" }) Directory.CreateDirectory(Path.Combine(server.Folder, library));
            foreach (var name in new[] { "椅子", "桌子" })
            {
                using (var model = new Ionic.Zip.ZipFile())
                {
                    model.AddEntry("model.obj", "v 0 0 0\nv 1 0 0\nv 0 1 0\nf 1 2 3\n# " + name);
                    model.Save(server.Put("fsv.0/家具/" + name + ".zip", ""));
                }
            }
            Directory.CreateDirectory(Path.Combine(server.Folder, "fsv.4", "城市"));
            string[] started = { "Editor started", "Runtime Editor Init Finished" };
            string[] saved = StartTests.InOwnDomain<StartTests.StartProbe>(probe => probe.StaticSceneSavedAndReopened(Path.Combine(server.Folder, "fsv.4", "城市")));
            // where the drops fall varies a little from run to run
            var placed = saved.Skip(2).Take(2).ToArray();
            Assert.Equal(started.Concat(placed).Concat(started).Concat(placed), saved);
            Assert.Equal(started.Concat(new[] { "通知: 错误的场景文件", "no message" }).Concat(placed).Concat(placed), StartTests.InOwnDomain<StartTests.StartProbe>(probe => probe.StaticSceneStagesDeployed()));
        }
    }
}

public partial class StartTests
{
    public partial class StartProbe
    {
        public string[] StaticSceneSavedAndReopened(string stages)
        {
            var panel = Remote<RemoteResourcePanel3DObjects>("objects");
            ProjectSaver.SetSaveFileName(Path.Combine(stages, "空地.vscene"));
            ProjectSaver.SaveProject(false);
            Object.FindObjectsOfType<EditorViewEntryToggle>().Single(e => e.Profile.ViewName == "场景").GetComponent<Toggle>().isOn = true;
            Until(() => Items(panel).Length == 2);
            Frames(1);
            foreach (var item in Items(panel)) Click(item);
            Until(() => Items(panel).All(c => c.GetComponent<RemoteResourceLocalFileLoadableChecker>().Status == RemoteAssetStatus.Ready));
            float at = 0;
            foreach (var item in Items(panel))
            {
                Input.mousePosition = SceneMainRectToCamera.RectPosition + SceneMainRectToCamera.RectSize * (at += 0.3f);
                Drag(item);
                Frames(10);
            }
            StaticModels();
            string file = Path.Combine(stages, "街道.vscene");
            ProjectSaver.SetSaveFileName(file);
            ProjectSaver.SaveProject(false);
            UiKit.Call(typeof(Vision.MovieDirector.Editor), "OpenNewTemplate", file);
            Frames(120);
            return StaticModels();
        }

        public string[] StaticSceneStagesDeployed()
        {
            var panel = Remote<RemoteResourcePanelStage>("scene");
            var box = GameObject.Find("[Editor Canvas]").GetComponentsInChildren<MessageBox>(true).Single(b => b.GetType() == typeof(MessageBox));
            Until(() => Items(panel).Length == 2);
            Frames(1);
            foreach (var stage in Items(panel))
            {
                Click(stage);
                Until(() => stage.GetComponent<RemoteResourceLocalFileLoadableChecker>().Status == RemoteAssetStatus.Ready);
                Click(stage);
                Frames(30);
                seen.Add(box.gameObject.activeInHierarchy ? ((Text)UiKit.Get(box, "titlelabel")).text + ": " + ((Text)UiKit.Get(box, "label")).text : "no message");
                ((Button)UiKit.Get(box, "comfirm")).OnPointerClick(UiKit.Pointer());
            }
            StaticModels();
            // a static model selected, the saved stage deployed again and the question whether to unload the scene
            // answered yes: its two models take the old ones' places
            VAEditor.Select(Editor3DSceneStatic.Editor.root.GetComponentInChildren<ExposedTransform>().gameObject);
            Frames(2);
            Click(Items(panel).Last());
            Frames(30);
            ((Button)UiKit.Get(GameObject.Find("[Editor Canvas]").GetComponentInChildren<MessageBox_YesNoToggle>(), "comfirm")).OnPointerClick(UiKit.Pointer());
            Frames(30);
            return StaticModels();
        }

        // where the static scene's models are, or the first error logged
        string[] StaticModels()
        {
            seen.AddRange(Editor3DSceneStatic.Editor.root.GetComponentsInChildren<ExposedTransform>().Select(m => m.transform.position).OrderBy(p => p.x).Select(p => p.ToString()));
            return error == null ? seen.ToArray() : new[] { error };
        }
    }
}
