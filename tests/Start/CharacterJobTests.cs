/*
 * Runs one character through the started editor in an application domain of its own and records a
 * marker after each step. A bundle is built in memory, paired with a one-byte file and imported.
 * The resulting character gets a motion from the animations window, a dialog, an emotion from the
 * track's menu and a path from two clicks and Space. Finally a dialog is added straight to the
 * list, the character is renamed, its file is flushed, and the saved text is checked for both.
 * Probe reuses StartProbe's log hook, so any error logged replaces the markers with that error.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using v3dCharacter.Character;
using Xunit;

public class CharacterJobTests
{
    // From the started editor: a made character bundle imported, a motion given with the animations window's
    // OK, a dialog added, an emotion chosen from the emotion track's menu, a path of two clicks on the ground ended by Space;
    // then the character renamed and its file written.
    [Fact]
    public void ACharacterIsImportedAndGivenAMotionADialogAnEmotionAndAPathAndRenamedItsFileKeepsEveryClip()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".vcab");
        try
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "hero", "wave", "dialogs 1", "smile", "path keys 2", "renamed, second dialog" }, StartTests.InOwnDomain<Probe>(probe => probe.Run(file)));
        }
        finally
        {
            File.Delete(file);
        }
    }

    public class Probe : StartTests.StartProbe
    {
        public string[] Run(string file)
        {
            VisionStart.SetUp();
            Frames(90);
            // the character's bundle: its model with a head and an animator, one animation state, blinking, one emotion
            GameObject bundle = new GameObject("bundle");
            // The container stays inactive, so the model under it runs no scripts while it is only
            // a bundle's asset.
            bundle.SetActive(false);
            GameObject prefab = new GameObject("Character", typeof(Animator));
            prefab.transform.SetParent(bundle.transform, false);
            new GameObject("Head").transform.SetParent(prefab.transform, false);
            // The import needs a file at this path; the bundle it yields is the one paired with
            // this path by AssetBundle.Put below.
            File.WriteAllBytes(file, new byte[] { 1 });
            CharacterDataObject data = ScriptableObject.CreateInstance<CharacterDataObject>();
            data.Name = "hero";
            AssetBundle.Put(file, AssetBundle.Create("hero").Add("Character", prefab).Add("data", data)
                .Add("animationInfos", new TextAsset("[{\"condition\":\"wave\",\"destinationState\":{\"length\":2}}]") { name = "animationInfos" })
                .Add("features", new TextAsset("[\"blink\"]") { name = "features" })
                .Add("Config", new TextAsset("{\"Emotions\":[{\"name\":\"smile\",\"displayName\":\"Smile\"}]}") { name = "Config" }));
            CharacterImporter.ImportCharacterFromAssetBundleFile(file);
            Frames(5);
            CharacterBehaviour character = UnityEngine.Object.FindObjectOfType<CharacterBehaviour>();
            seen.Add(character.name);

            UiKit.Call(character, "AddMotionClick");
            Frames(3);
            ((Button)UiKit.Get(VAEditor.CharAnimationsWindow, "Ok")).onClick.Invoke();
            // The animations window offers the animationInfos entry, so its condition, wave,
            // becomes the one motion.
            seen.Add(character.AnimCtrl.GetList().Single().motion);

            UiKit.Call(character.ReferenceTimeline, "AddDialogThisTime");
            Frames(3);
            seen.Add("dialogs " + character.GetModule<CharacterDialogContent>().GetList().Count);

            TimelineCharacter_MotionsBlink emotions = character.ReferenceTimeline.GetComponentInChildren<TimelineCharacter_MotionsBlink>();
            UiKit.Call(emotions, "showEmotionMenu");
            Frames(10);
            // The menu item is found by its display text, Smile, while the emotion recorded is its
            // name, smile.
            UnityEngine.Object.FindObjectsOfType<VisionPopupMenuItem>().First(item => ((Text)UiKit.Get(item, "txtField")).text == "Smile").GetComponent<Button>().onClick.Invoke();
            Frames(3);
            seen.Add(emotions.Behaviour.emotions.Single().emotion);

            Editor3D_RolePath.EditPath(character, new CharacterMotivate(), path => seen.Add("path keys " + path.Keys.Count));
            Frames(3);
            foreach (float x in new[] { 0.4f, 0.6f })
            {
                // Clicks at 40% and 60% across the scene view, each held for one frame and
                // followed by three, put two keys on the path before Space ends the edit and calls
                // back.
                Input.mousePosition = SceneMainRectToCamera.RectPosition + SceneMainRectToCamera.RectSize * x;
                Input.SetMouseButton(0, true);
                Frames(1);
                Input.SetMouseButton(0, false);
                Frames(3);
            }
            Input.SetKey(KeyCode.Space, true);
            Frames(1);
            Input.SetKey(KeyCode.Space, false);
            // a dialog on the track not yet written, the character renamed, and its file written: both in it
            Frames(5);
            // This dialog is added to the list without going through the track, so the written
            // file holds it only if Flush reads the list itself.
            character.GetModule<CharacterDialogContent>().GetList().Add(new CharacterDialogContent { start = 4, end = 5, text = "bye" });
            character.name = "heroine";
            character.ReferenceFile.Flush();
            string saved = File.ReadAllText(character.ReferenceFile.Path);
            seen.Add((saved.Contains("heroine") ? "renamed" : "") + (saved.Contains("bye") ? ", second dialog" : ""));
            return Frames(5) ? seen.ToArray() : new[] { error };
        }
    }
}
