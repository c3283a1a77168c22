/*
 * Checks that HotKeyHandler turns Ctrl+V, Ctrl+C and Delete into paste, copy and delete calls on
 * the current editor, and that Backspace is ignored while an input field has focus. To do this it
 * installs a hotkey config and a bare VisionEditor holder through reflection, sets a recording
 * Clipboard editor, and then presses keys one frame at a time.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class HotkeyTests
{
    /// <summary>
    /// An IEditor that records in done each delete, copy and paste it receives; its other members
    /// do nothing.
    /// </summary>
    class Clipboard : IEditor
    {
        public List<string> done = new List<string>();
        public bool Delete() { done.Add("delete"); return true; }
        public bool Copy() { done.Add("copy"); return true; }
        public bool Paste() { done.Add("paste"); return true; }
        public bool isActived => true;
        public int EditorIndex { get; set; }
        public string EditorName => "clipboard";
        public List<Hotkey> InterestHotkey { get; } = new List<Hotkey>();
        public List<KeyCode> InterestKeyCode { get; } = new List<KeyCode>();
        public void Run() { }
        public void SetActive() { }
        public void SetDeactive() { }
        public void Dispose() { }
        public void ReceiveDown(KeyCode key) { }
        public void ReceiveDown(Hotkey key) { }
        public void ReceiveHold(KeyCode key) { }
        public void ReceiveHold(Hotkey key) { }
        public void ReceiveUp(KeyCode key) { }
        public void ReceiveUp(Hotkey key) { }
    }

    // the program's hotkey setting (Global.Program.Hotkey, internal)
    static void SetHotkeyConfig(HotkeyConfig config) =>
        typeof(HotKeyHandler).Assembly.GetType("Global+Program").GetProperty("Hotkey").SetValue(null, config);

    // the editor holder as the program has it, without the five scene editors that need the scene's assets
    static VisionEditor EditorsWithoutSceneEditors()
    {
        // GetUninitializedObject makes the instance without running any constructor or field
        // initializer, so each collection the handler reads is set by hand. The result is also
        // installed as the static VisionEditor.Editor.
        var editors = (VisionEditor)System.Runtime.Serialization.FormatterServices.GetUninitializedObject(typeof(VisionEditor));
        UiKit.Set(editors, "normalEditors", new List<IEditor>());
        UiKit.Set(editors, "hotkeys", new List<Hotkey>());
        UiKit.Set(editors, "keys", new List<KeyCode>());
        UiKit.Set(editors, "m_editors", new IEditor[0]);
        UiKit.Set(typeof(VisionEditor), "Editor", editors);
        return editors;
    }

    /// <summary>
    /// Holds all the given keys for one frame and releases them on the next, so each call is one
    /// separate keypress.
    /// </summary>
    static void Press(params KeyCode[] keys)
    {
        foreach (var k in keys) Input.SetKey(k, true);
        EngineLoop.RunFrame();
        foreach (var k in keys) Input.SetKey(k, false);
        EngineLoop.RunFrame();
    }

    [Fact]
    public void CtrlVPastesCtrlCCopiesAndDeleteDeletesButNotWhileTypingInAField()
    {
        var eventSystem = new GameObject("events").AddComponent<EventSystem>();
        SetHotkeyConfig(ScriptableObject.CreateInstance<HotkeyConfig>());
        var editors = EditorsWithoutSceneEditors();
        var clipboard = new Clipboard();
        editors.SetEditor(clipboard);
        var handler = new GameObject("hotkeys").AddComponent<HotKeyHandler>();
        var field = UiKit.Add<InputField>("field");
        try
        {
            Press(KeyCode.LeftControl, KeyCode.V);
            Press(KeyCode.LeftControl, KeyCode.C);
            // V without Ctrl must do nothing, which is why the expected list has no entry for it.
            Press(KeyCode.V);
            Press(KeyCode.Delete);
            Assert.Equal(new[] { "paste", "copy", "delete" }, clipboard.done);

            field.ActivateInputField();
            // With the field focused, Backspace goes to the text and the count stays at 3.
            Press(KeyCode.Backspace);
            Assert.Equal(3, clipboard.done.Count);
            field.DeactivateInputField();
            // Once the field loses focus, Backspace reaches the editor as a delete, making 4.
            Press(KeyCode.Backspace);
            Assert.Equal(4, clipboard.done.Count);
        }
        finally
        {
            // The holder and the config are torn down first, then the objects, with a final frame
            // so the deferred destroys happen.
            editors.Dispose();
            SetHotkeyConfig(null);
            Object.Destroy(handler.gameObject);
            Object.Destroy(field.gameObject);
            Object.Destroy(eventSystem.gameObject);
            EngineLoop.RunFrame();
        }
    }
}
