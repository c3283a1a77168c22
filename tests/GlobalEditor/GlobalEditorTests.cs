/*
 * Drives hotkeys, mouse input, the help button, file-type detection for loaders and button styling
 * by setting simulated input and stepping the engine loop one frame at a time. Each test releases
 * the keys it pressed and destroys what it created in a finally block, because the collection
 * shares one input state and one loop.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The editor's input, tools and drag state, driven through the project's own classes.
[Collection("UnityEngine loop")]
public class GlobalEditorTests
{
    [Fact]
    public void TwoModifierHotkeyIsReadyOnlyWhileBothModifiersAreHeld()
    {
        // Ctrl and Shift are the held modifiers, and S is the key that fires.
        var hotkey = new Hotkey(KeyCode.LeftControl, KeyCode.LeftShift, KeyCode.S);
        try
        {
            Input.SetKey(KeyCode.LeftControl, true);
            EngineLoop.RunFrame();
            // One modifier alone is not enough to make the hotkey ready.
            Assert.False(hotkey.Ready());

            Input.SetKey(KeyCode.LeftShift, true);
            EngineLoop.RunFrame();
            Assert.True(hotkey.Ready());
        }
        finally
        {
            Input.SetKey(KeyCode.LeftControl, false);
            Input.SetKey(KeyCode.LeftShift, false);
            EngineLoop.RunFrame();
        }
    }

    [Fact]
    public void ViewControllerInputReportsHowFarTheMouseMovedThisFrame()
    {
        IViewControllerInput input = new ViewControllerInputUserInputil();
        Input.mousePosition = new Vector3(100, 100, 0);
        EngineLoop.RunFrame();
        // The first read is thrown away, so the assertion covers only the movement between this
        // frame and the next.
        _ = input.MouseSpeed;

        Input.mousePosition = new Vector3(130, 90, 0);
        EngineLoop.RunFrame();

        // Speed is this frame's position minus the last one: (130 − 100, 90 − 100) = (30, −10).
        Assert.Equal(new Vector2(30, -10), input.MouseSpeed);
        Assert.Equal(new Vector2(130, 90), input.MousePositionv2);
    }

    [Fact]
    public void HelpButtonShowsWhileAltAndHAreHeldTogether()
    {
        var go = new GameObject("help");
        go.AddComponent<UserHoveredObject>();
        var anim = go.AddComponent<Animator>();
        var button = go.AddComponent<EditorHelpButton>();
        UiKit.Set(button, "anim", anim);
        UiKit.Set(button, "animParam", "hide");
        try
        {
            Input.SetKey(KeyCode.H, true);
            Input.SetKey(KeyCode.LeftAlt, true);
            // While both keys are held the hide parameter exists and is 0, so the button shows.
            EngineLoop.RunFrame();
            Assert.Contains(anim.parameters, p => p.name == "hide");
            Assert.Equal(0f, anim.GetFloat("hide"));

            Input.SetKey(KeyCode.LeftAlt, false);
            EngineLoop.RunFrame();
            // Releasing Alt while H is still held sets hide to 1.
            Assert.Equal(1f, anim.GetFloat("hide"));
        }
        finally
        {
            Input.SetKey(KeyCode.H, false);
            Input.SetKey(KeyCode.LeftAlt, false);
            // Object.Destroy only takes effect at the end of a frame, which is why one more frame
            // runs after it.
            Object.Destroy(go);
            EngineLoop.RunFrame();
        }
    }

    [Fact]
    public void SceneAndProjectFilesGetTheLoaderTheirMetaNames()
    {
        // A fresh directory under the temp path keeps runs apart, and the finally block deletes it
        // with everything in it.
        string dir = Path.Combine(Path.GetTempPath(), "ge-meta-" + System.Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        try
        {
            string scene = Path.Combine(dir, "stage.vscene");
            // A real zip holding a StaticScene.json entry is what makes this a scene file.
            using (var zip = new Ionic.Zip.ZipFile())
            {
                zip.AddEntry("StaticScene.json", "{}");
                zip.Save(scene);
            }
            string project = Path.Combine(dir, "movie.vproj");
            File.WriteAllText(project, "{}");
            // This file has the scene's extension but holds plain text, so its meta yields no
            // loader.
            string notAZip = Path.Combine(dir, "broken.vscene");
            File.WriteAllText(notAZip, "plain text");

            var sceneMeta = SaveAndLoad.GetMetas(scene);
            Assert.Equal("vscene", sceneMeta.Format);
            Assert.IsType<VisionSceneLoader>(SaveAndLoad.GetCustomLoader(sceneMeta));
            // The project file is plain JSON text, not a zip, and it still gets the project
            // loader.
            Assert.IsType<VisionProjLoader>(SaveAndLoad.GetCustomLoader(SaveAndLoad.GetMetas(project)));
            Assert.Null(SaveAndLoad.GetCustomLoader(SaveAndLoad.GetMetas(notAZip)));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void ButtonStyleTintsTheGraphicWithTheDisabledColourUntilTheButtonTurnsInteractable()
    {
        var go = new GameObject("styled button");
        var image = go.AddComponent<UnityEngine.UI.Image>();
        var button = go.AddComponent<TalbevikCor.Unity.UI.UserButton>();
        // The button starts disabled, so the first frame applies the disabled tint.
        button.interactable = false;
        var tint = go.AddComponent<ButtonColor>();
        var style = go.AddComponent<UserButtonStyle>();
        UiKit.Set(style, "_btn", button);
        UiKit.Set(style, "ColorItems", new[] { tint });
        try
        {
            EngineLoop.RunFrame();
            // The disabled colour leaves the image half transparent.
            Assert.Equal(0.5f, image.color.a, 3);

            button.interactable = true;
            EngineLoop.RunFrame();
            // Once the button is interactable, the image takes an opaque grey of 189 on each
            // channel.
            Assert.Equal(new Color(189 / 255f, 189 / 255f, 189 / 255f, 1f), image.color);
        }
        finally
        {
            Object.Destroy(go);
            EngineLoop.RunFrame();
        }
    }
}
