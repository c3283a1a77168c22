/*
 * Drives four editor scenarios the way a user would, each run in its own domain through
 * StartTests.InOwnDomain: a model's and a character's floating menus, flags made from the camera
 * ruler, a hue picked in the HDR picker, and a bundled font given to a new layer's text and kept
 * through a save. Probe inherits the seen list, the first error, Frames, Tab and EditNewLayer from
 * StartProbe. It adds input helpers that set Input's mouse position and button, step frames, and
 * press buttons by their private field names. Temporary files and folders made by the tests are
 * removed in finally blocks even when an assertion fails.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using v3dCharacter.Character;
using Xunit;

// The started editor's floating option menus, camera quick-create marker, HDR picker and a new layer's text, used as a user
// does: clicks in the view, on the menus' buttons and on the pickers.
public class StartedControlsTests
{
    // A model clicked: its menu copies it, locks it (then its delete does nothing), unlocks and deletes it. A character
    // clicked: its menu's anim opens the animations window (OK gives the motion), dialog adds one, path takes two clicks.
    [Fact]
    public void TheSelectionsMenuCopiesLocksAndDeletesAModelAndGivesACharacterAMotionADialogAndAPath()
    {
        // Both paths share one random name and differ only in extension, so one Guid names the
        // bundle and the OBJ that finally removes.
        string bundle = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vcab"), model = Path.ChangeExtension(bundle, ".obj");
        try
        {
            // Models counts only active objects: the copy makes 2, the locked delete leaves 2 with
            // 1 locked, and the unlocked delete leaves 1.
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "0 locked, 2 models", "1 locked, 2 models", "0 locked, 1 models", "wave", "dialogs 1", "path keys 3" },
                StartTests.InOwnDomain<Probe>(probe => probe.Menus(model, bundle)));
        }
        finally
        {
            File.Delete(bundle);
            File.Delete(model);
        }
    }

    // The camera view chosen, the ruler hovered: two clicks make two flags at the pointer's times; away from the ruler the
    // marker hides and a click makes none.
    [Fact]
    public void TheRulersMarkerMakesAFlagWhereItIsClicked()
    {
        // With a 132-pixel header and 0.005 s a pixel, clicks at x 300 and 500 give
        // (300-132)*0.005 = 0.84 and (500-132)*0.005 = 1.84; the flag at 0 is not made by these
        // clicks.
        Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "flags at 0 0.84 1.84", "marker hidden, flags 3" },
            StartTests.InOwnDomain<Probe>(probe => probe.Flags()));
    }

    // The ambient sky's HDR block clicked, the picker's saturation and value dragged to their ends, green on the hue ring.
    [Fact]
    public void AHuePickedInTheHdrPickerColoursTheAmbientSky()
    {
        // Saturation and value dragged to their ends with the hue at 120 degrees give pure green.
        Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "RGBA(0.000, 1.000, 0.000, 1.000)" }, StartTests.InOwnDomain<Probe>(probe => probe.Hue()));
    }

    // A new layer's text clicked in the layer editor: its font row's selector gives it a bundled font, kept in the saved project.
    [Fact]
    public void ANewLayersTextTakesAFontFromItsRowKeptThroughASave()
    {
        // The font goes under Data_RT/Fonts of a fresh folder that is made current, with cwd kept
        // so it can be restored.
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "startedcontrols_" + Path.GetRandomFileName())).FullName, cwd = Environment.CurrentDirectory;
        Directory.CreateDirectory(Path.Combine(dir, "Data_RT", "Fonts"));
        File.WriteAllBytes(Path.Combine(dir, "Data_RT", "Fonts", "楷体.ttf"), new byte[] { 1, 2, 3, 4 });
        Environment.CurrentDirectory = dir;
        try
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "楷体.ttf",
                "Editor started", "Runtime Editor Init Finished", "楷体.ttf from the project" },
                StartTests.InOwnDomain<Probe>(probe => probe.Font(Path.Combine(dir, "fonts.vscene"))));
        }
        finally
        {
            // The current directory is put back before the folder, together with the project saved
            // into it, is deleted recursively.
            Environment.CurrentDirectory = cwd;
            Directory.Delete(dir, true);
        }
    }

    public class Probe : StartTests.StartProbe
    {
        public string[] Menus(string model, string bundle)
        {
            VisionStart.SetUp();
            Frames(90);
            // A cube with 8 vertices and 6 quad faces gives Click(Component) a mesh whose bounds
            // centre lies on the model.
            File.WriteAllText(model, "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 0 1\nv 1 0 1\nv 1 1 1\nv 0 1 1\nf 1 2 3 4\nf 5 8 7 6\nf 1 5 6 2\nf 2 6 7 3\nf 3 7 8 4\nf 5 1 4 8\n");
            NormalSceneObject3D box = null;
            Vision.MovieDirector.Editor.Importer.ImportFile(model, m => box = m, "box", "obj");
            Frames(3);
            Click(box);
            Press("copy");
            Func<string> models = () => VAEditor.SceneObjectMonos.Count(m => m.Locked) + " locked, " + VAEditor.SceneObjectMonos.Count(m => m.gameObject.activeSelf) + " models";
            seen.Add(models());
            // The original is clicked again after the copy so that the lock and the deletes act on
            // it.
            Click(box);
            Press("lockObj");
            // With the lock on, this delete must leave both models active.
            Press("delete");
            seen.Add(models());
            Press("lockObj");
            Press("delete");
            seen.Add(models());

            // the character's bundle: its model with a head, a body and an animator, one animation state
            GameObject holder = new GameObject("bundle");
            // The holder is inactive, so the prefab built under it stays inactive in the hierarchy
            // while it is assembled.
            holder.SetActive(false);
            GameObject prefab = new GameObject("Character", typeof(Animator));
            prefab.transform.SetParent(holder.transform, false);
            new GameObject("Head").transform.SetParent(prefab.transform, false);
            GameObject body = new GameObject("Body", typeof(MeshFilter), typeof(MeshRenderer));
            body.transform.SetParent(prefab.transform, false);
            body.GetComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new[] { new Vector3(-1, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 2, 0) }, triangles = new[] { 0, 1, 2 } };
            // The one-byte file gives the path a file on disk, and the bundle's objects are
            // registered under that same path.
            File.WriteAllBytes(bundle, new byte[] { 1 });
            CharacterDataObject data = ScriptableObject.CreateInstance<CharacterDataObject>();
            data.Name = "hero";
            AssetBundle.Put(bundle, AssetBundle.Create("hero").Add("Character", prefab).Add("data", data)
                .Add("animationInfos", new TextAsset("[{\"condition\":\"wave\",\"destinationState\":{\"length\":2}}]") { name = "animationInfos" }));
            CharacterImporter.ImportCharacterFromAssetBundleFile(bundle);
            Frames(5);
            CharacterBehaviour character = UnityEngine.Object.FindObjectOfType<CharacterBehaviour>();
            Click(character);
            Press("anim");
            ((Button)UiKit.Get(VAEditor.CharAnimationsWindow, "Ok")).OnPointerClick(UiKit.Pointer());
            seen.Add(character.AnimCtrl.GetList().Single().motion);
            Press("dialog");
            seen.Add("dialogs " + character.GetModule<CharacterDialogContent>().GetList().Count);
            Press("path");
            Frames(10);
            // Two clicks at 0.4 and 0.6 of the view's rect, then a one-frame Space press; three
            // path keys are expected.
            foreach (float x in new[] { 0.4f, 0.6f }) Click(SceneMainRectToCamera.RectPosition + SceneMainRectToCamera.RectSize * x);
            Input.SetKey(KeyCode.Space, true);
            Frames(1);
            Input.SetKey(KeyCode.Space, false);
            seen.Add("path keys " + character.TransCtrl.GetList().Single().Keys.Count);
            return Frames(5) ? seen.ToArray() : new[] { error };
        }

        public string[] Flags()
        {
            GameObject ruler = TwoFlagsFromTheRuler();
            // The flags list is kept as a live enumerable and enumerated again below, so the later
            // count includes anything the last click added.
            var flags = (System.Collections.IEnumerable)UiKit.Get(UiKit.Get(UiKit.Get(typeof(Timeline_Camera), "singleton"), "m_Config"), "flags");
            seen.Add("flags at " + string.Join(" ", flags.Cast<object>().Select(f => UiKit.Get(f, "time"))));
            ExecuteEvents.Execute(ruler, UiKit.Pointer(), ExecuteEvents.pointerExitHandler);
            // The click at x 700 is on the same row as the ruler clicks, so only the hidden marker
            // keeps it from making a flag.
            Click(new Vector2(700, 100));
            seen.Add((ruler.GetComponentInChildren<Timeline_CameraQuickInstanceButton>() ? "marker shown" : "marker hidden") + ", flags " + flags.Cast<object>().Count());
            return Frames(2) ? seen.ToArray() : new[] { error };
        }

        // the started editor's camera view chosen, two clicks over the ruler with the pointer on it (it stays there)
        protected GameObject TwoFlagsFromTheRuler()
        {
            VisionStart.SetUp();
            Frames(90);
            // Single requires exactly one entry toggle for that view name, and switching it on
            // chooses the camera view.
            UnityEngine.Object.FindObjectsOfType<EditorViewEntryToggle>().Single(e => e.Profile.ViewName == "镜头").GetComponent<Toggle>().isOn = true;
            Frames(2);
            GameObject ruler = GameObject.Find("[Ruler]");
            // The pointer enters the ruler and stays there until Flags sends the exit.
            ExecuteEvents.Execute(ruler, UiKit.Pointer(), ExecuteEvents.pointerEnterHandler);
            // the header is 132 pixels wide, a pixel 0.005 s
            foreach (float x in new[] { 300f, 500f }) Click(new Vector2(x, 100));
            return ruler;
        }

        public string[] Hue()
        {
            VisionStart.SetUp();
            Frames(90);
            ((Button)UiKit.Get(UnityEngine.Object.FindObjectOfType<Editor3D_SunControl>(), "selectCtrl")).onClick.Invoke();
            Frames(2);
            var sky = UiKit.Get(UnityEngine.Object.FindObjectOfType<GaldaNixDrawer_AmbientLighting>(), "sky");
            ((HDRColorBlock)UiKit.Get(sky, "block")).OnPointerClick(UiKit.Pointer());
            Frames(2);
            var picker = UnityEngine.Object.FindObjectOfType<ColorPickerHDR>();
            var sv = (ColorPickerDragHandle)UiKit.Get(picker, "svHandle");
            var drag = new PointerEventData(EventSystem.current) { position = new Vector2(200, 200) };
            // The drag begins and moves at (200, 200) so that saturation and value reach their
            // ends.
            sv.OnBeginDrag(drag);
            sv.OnDrag(drag);
            var hue = picker.GetComponentInChildren<ColorPickerHDRHueProvider>();
            // 2π/3 is 120 degrees; the press lands 100 pixels from the hue ring's position at that
            // angle.
            float green = Mathf.PI * 2 / 3;
            hue.OnPointerDown(new PointerEventData(EventSystem.current) { position = (Vector2)hue.transform.position + new Vector2(Mathf.Cos(green), Mathf.Sin(green)) * 100 });
            Frames(2);
            seen.Add(RenderSettings.ambientSkyColor.ToString());
            return Frames(2) ? seen.ToArray() : new[] { error };
        }

        public string[] Font(string file)
        {
            // The setting is changed before SetUp so it is already in force when the editor
            // starts.
            Vision.MovieDirector.Editor.Setting.UsingSystemFontOs = false;
            VisionStart.SetUp();
            Frames(90);
            var text = EditNewLayer().GetComponentInChildren<VisionTextBehaviourTMPro>();
            Frames(10);
            // A click at the view's centre selects the new layer's text, which brings up its
            // properties with the font row.
            Click(SceneMainRectToCamera.RectPosition + SceneMainRectToCamera.RectSize / 2);
            ((Button)UiKit.Get(UnityEngine.Object.FindObjectOfType<GaldaNixDrawer_TextInfo>(), "openFontSelection")).OnPointerClick(UiKit.Pointer());
            ((GridLayoutGroup)UiKit.Get(VAeditorFontSelector.instance, "layout")).GetComponentsInChildren<Button>().Single(b => b.name.StartsWith("楷体")).OnPointerClick(UiKit.Pointer());
            seen.Add(text.TextComponent.font.name);
            ProjectSaver.SetSaveFileName(file);
            ProjectSaver.SaveProject(false);
            UiKit.Call(typeof(Vision.MovieDirector.Editor), "OpenNewTemplate", file);
            // Reopening runs the start again, which logs the second pair of expected start lines.
            Frames(120);
            TMPro.TMP_Text reopened = UnityEngine.Object.FindObjectOfType<VisionTextBehaviourTMPro>().TextComponent;
            // A source font path containing a raw folder counts as from the project; any other
            // path is reported by its name.
            seen.Add(reopened.font.name + (reopened.font.sourceFontFile.name.Contains(Path.DirectorySeparatorChar + "raw" + Path.DirectorySeparatorChar) ? " from the project" : " from " + reopened.font.sourceFontFile.name));
            return Frames(2) ? seen.ToArray() : new[] { error };
        }

        // a press of the shown floating menu's button
        void Press(string button)
        {
            // The model's menu is looked for first and the canvas layer's menu otherwise.
            var menu = (Component)UnityEngine.Object.FindObjectOfType<FloatingPanelVisionObjectQuickOption>() ?? UnityEngine.Object.FindObjectOfType<FloatingPanelVisionCanvasLayerOption>();
            ((Button)UiKit.Get(menu, button)).OnPointerClick(UiKit.Pointer());
            Frames(3);
        }

        // a click on an object's mesh in the view
        protected void Click(Component target)
        {
            MeshFilter mesh = target.GetComponentInChildren<MeshFilter>();
            // The first child mesh's bounds centre is taken to world space and then to the screen
            // for the click.
            Click(Camera.main.WorldToScreenPoint(mesh.transform.TransformPoint(mesh.sharedMesh.bounds.center)));
        }

        protected void Click(Vector2 at)
        {
            Input.mousePosition = at;
            // The button is held for one frame, released, and given three frames to act.
            Input.SetMouseButton(0, true);
            Frames(1);
            Input.SetMouseButton(0, false);
            Frames(3);
        }
    }
}
