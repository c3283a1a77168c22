using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The started editor's model animations window, in-place text editor, camera markers and objects list, used as a user does.
public class StartedEditorToolsTests
{
    // A model clicked at 1 s: its menu's anim opens the animations window; the entry animation chosen and submitted gets a
    // row whose clip starts at 1 s, and the model shows only from then.
    [Fact]
    public void AModelGivenAnEntryAnimationFromItsMenuShowsFromItsRowsClip()
    {
        string model = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".obj");
        try
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "默认显示 1-1.5", "hidden at 0.5, shown at 1.2" },
                StartTests.InOwnDomain<Probe>(probe => probe.EntryAnimation(model)));
        }
        finally
        {
            File.Delete(model);
        }
    }

    // A new layer's text clicked in the layer editor: its text detail row's font button opens the font pop (which reads the
    // resources, the remote model libraries among them), which lists the shipped preset, and the preset chosen styles the
    // text; the text's double-click opens the in-place editor, the typed text goes into it and stays, saved, once a click
    // elsewhere closes it.
    [Fact]
    public void ATextTypedInPlaceIsKept()
    {
        using (new ResourceStandIn("fsv.model/家具/椅子.zip", "model3d/植物/草.zip", "update/version.txt=1.1.8"))
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "font pop shown", "presets Default", "styled, font pop hidden", "editing 你好", "你好 kept, editor hidden" },
                StartTests.InOwnDomain<Probe>(probe => probe.TypeInPlace()));
        }
    }

    // The camera view chosen, two flags made on the ruler: a numbered marker over the view for each flag's camera selects
    // it; the second flag deleted from its menu takes its camera model and marker away.
    [Fact]
    public void ACameraFlagDeletedTakesItsModelAndMarkerAway()
    {
        Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "markers 1 2 3", "selected the camera at 1.84", "markers 1 2, camera gone" },
            StartTests.InOwnDomain<Probe>(probe => probe.CameraMarkers()));
    }

    // A model placed, the objects list chosen in place of the properties panel, a second model placed: a click on its row
    // selects it, a right click on the first one's row locks that one.
    [Fact]
    public void AClickOnARowOfTheObjectsListSelectsIt()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "editortools_" + Path.GetRandomFileName())).FullName;
        try
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "rows a b, properties hidden", "b selected", "a locked" },
                StartTests.InOwnDomain<Probe>(probe => probe.ObjectsList(dir)));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    // the controls tests' probe, with its clicks in the view
    public class Probe : StartedControlsTests.Probe
    {
        public string[] ObjectsList(string dir)
        {
            VisionStart.SetUp();
            Frames(90);
            NormalSceneObject3D a = Import(Path.Combine(dir, "a.obj"));
            var swap = UnityEngine.Object.FindObjectOfType<VisionPropertiesPanelSwap>();
            ((Button)UiKit.Get(swap, "hierarchyBtn")).OnPointerClick(UiKit.Pointer());
            // the list shown follows the editor's objects
            NormalSceneObject3D b = Import(Path.Combine(dir, "b.obj"));
            var rows = UnityEngine.Object.FindObjectsOfType<VisionObjectsTreeViewDrawer>();
            seen.Add("rows " + string.Join(" ", rows.Select(r => r.Reference.Component.name).OrderBy(n => n)) + (((Component)UiKit.Get(swap, "properties")).gameObject.activeSelf ? ", properties shown" : ", properties hidden"));
            rows.Single(r => r.Reference.Component == b).OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
            seen.Add(VAEditor.RuntimeEditor_BT.Selection.activeGameObject.name + " selected");
            rows.Single(r => r.Reference.Component == a).OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right });
            seen.Add(string.Join(" ", VAEditor.SceneObjectMonos.Where(m => m.Locked).Select(m => m.name)) + " locked");
            return Frames(2) ? seen.ToArray() : new[] { error };
        }

        public string[] CameraMarkers()
        {
            GameObject ruler = TwoFlagsFromTheRuler();
            ExecuteEvents.Execute(ruler, UiKit.Pointer(), ExecuteEvents.pointerExitHandler);
            // the wheel over the view moves the camera back from the flags' cameras
            Input.mousePosition = SceneMainRectToCamera.RectPosition + SceneMainRectToCamera.RectSize / 2;
            Input.SetAxis("Mouse ScrollWheel", -0.5f);
            Frames(2);
            Input.SetAxis("Mouse ScrollWheel", 0);
            Frames(3);
            GameObject drawer = GameObject.Find("[Camera Markers]");
            Func<string> markers = () => "markers " + string.Join(" ", drawer.GetComponentsInChildren<Text>().Select(t => t.text));
            seen.Add(markers());
            ExecuteEvents.Execute(drawer.GetComponentsInChildren<Text>().Single(t => t.text == "3").transform.parent.gameObject, UiKit.Pointer(), ExecuteEvents.pointerClickHandler);
            GameObject camera = VAEditor.RuntimeEditor_BT.Selection.activeGameObject;
            seen.Add("selected the camera at " + UiKit.Get(UiKit.Get(camera.GetComponent<Timeline_CameraFlagVisibleModel>(), "Source"), "time"));
            var flag = UnityEngine.Object.FindObjectsOfType<Timeline_CameraFlag2>().Single(f => (float)UiKit.Get(UiKit.Get(f, "Detail"), "time") > 1);
            flag.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Right });
            var delete = UnityEngine.Object.FindObjectsOfType<VisionPopupMenuItem>().Single(i => ((Text)UiKit.Get(i, "txtField")).text == "删除当前节点");
            delete.GetComponent<Button>().OnPointerClick(UiKit.Pointer());
            Frames(3);
            seen.Add(markers() + (camera ? ", camera kept" : ", camera gone"));
            return Frames(2) ? seen.ToArray() : new[] { error };
        }

        public string[] TypeInPlace()
        {
            VisionStart.SetUp();
            Frames(90);
            var text = EditNewLayer().GetComponentInChildren<VisionTextBehaviourTMPro>();
            Frames(10);
            Click(SceneMainRectToCamera.RectPosition + SceneMainRectToCamera.RectSize / 2);
            ((Button)UiKit.Get(UnityEngine.Object.FindObjectOfType<GaldaNixDrawer_TextDetail>(), "font")).OnPointerClick(UiKit.Pointer());
            if (GaldaNixDrawerPopupManager.FontPop.gameObject.activeSelf) seen.Add("font pop shown");
            Frames(3);
            var presets = GaldaNixDrawerPopupManager.FontPop.GetComponentsInChildren<PropertyPop_TextStyleSelectionsClip>();
            seen.Add("presets " + string.Join(" ", presets.Select(p => p.name)));
            TMPro.TMP_FontAsset font = text.TextComponent.font;
            presets[0].GetComponent<Button>().OnPointerClick(UiKit.Pointer());
            seen.Add((text.TextComponent.font != font && text.TextComponent.font.material.shader == presets[0].Reference.originMaterial.shader ? "styled" : "not styled")
                + (GaldaNixDrawerPopupManager.FontPop.gameObject.activeSelf ? ", font pop shown" : ", font pop hidden"));
            // the text's double-click handler (VAEditor2D's double-click action for a text it selects)
            text.OnDoubleClicked();
            var editor = VAEditor2D.singleton.TextEditor;
            ((TMPro.TMP_InputField)UiKit.Get(editor, "Input")).text = "你好";
            Frames(2);
            seen.Add("editing " + text.TextComponent.text);
            Click(new Vector2(5, 5));
            var saved = (VisionTextData)UiKit.Get(UiKit.Call(text, "GetClip"), "ExtraData");
            seen.Add(saved.Text + " kept, " + (editor.gameObject.activeSelf ? "editor shown" : "editor hidden"));
            return Frames(2) ? seen.ToArray() : new[] { error };
        }

        public string[] EntryAnimation(string model)
        {
            VisionStart.SetUp();
            Frames(90);
            NormalSceneObject3D box = Import(model);
            UiKit.Call(typeof(Player), "ManualSeek", 1f);
            Click(box);
            ((Button)UiKit.Get(UnityEngine.Object.FindObjectOfType<FloatingPanelVisionObjectQuickOption>(), "anim")).OnPointerClick(UiKit.Pointer());
            Frames(3);
            var window = UnityEngine.Object.FindObjectOfType<AnimationWindow3DObjects>();
            window.GetComponentsInChildren<AnimationScrpits3DLi>().Single(i => i.animInfo.Name == "默认显示").OnPointerClick(UiKit.Pointer());
            ((Button)UiKit.Get(window, "submit")).OnPointerClick(UiKit.Pointer());
            Frames(3);
            var clip = UnityEngine.Object.FindObjectOfType<TimelineAutoType>().GetComponentInChildren<TimelineAutoTypeClip>();
            seen.Add(UiKit.Get(clip, "txtField") is Text label ? label.text + " " + clip.Reference.start + "-" + clip.Reference.end : "no clip");
            UiKit.Call(typeof(Player), "ManualSeek", 0.5f);
            string hidden = box.gameObject.activeSelf ? "shown at 0.5" : "hidden at 0.5";
            UiKit.Call(typeof(Player), "ManualSeek", 1.2f);
            seen.Add(hidden + (box.gameObject.activeSelf ? ", shown at 1.2" : ", hidden at 1.2"));
            return Frames(2) ? seen.ToArray() : new[] { error };
        }

        // a box model imported from a Wavefront file
        NormalSceneObject3D Import(string file)
        {
            File.WriteAllText(file, "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nv 1 0 1\nv 1 1 1\nv 0 1 1\nf 1 2 3 4\nf 5 8 7 6\nf 1 5 6 2\nf 2 6 7 3\nf 3 7 8 4\nf 5 1 4 8\n");
            NormalSceneObject3D box = null;
            Vision.MovieDirector.Editor.Importer.ImportFile(file, m => box = m, Path.GetFileNameWithoutExtension(file), "obj");
            Frames(3);
            return box;
        }
    }
}
