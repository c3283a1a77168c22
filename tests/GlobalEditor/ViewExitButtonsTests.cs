/*
 * Checks that EditorViewManager shows one exit button per label under the view bar, cloned from a
 * hidden template, and that clearing it hides the button and can optionally run its exit. Enable
 * and Clear reach the manager's static methods through UiKit.Call.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ViewExitButtonsTests
{
    static void Enable(string label, System.Action exit) => UiKit.Call(typeof(EditorViewManager), "EnableExitStyleButton", label, exit, "");

    static void Clear(string label, bool runExit) => UiKit.Call(typeof(EditorViewManager), "ClearExitStyleButton", label, runExit);

    [Fact]
    public void AnEditingModePutsOneExitButtonUnderTheViewBarAndClosingItCanRunItsExit()
    {
        EditorMainKit.PutEditorData();
        var bar = new GameObject("view bar", typeof(RectTransform));
        // The bar stays inactive while its manager and template are wired, and it is activated
        // only once the exit field is set.
        bar.SetActive(false);
        var manager = bar.AddComponent<EditorViewManager>();
        var button = UiKit.Add<Button>("exit", bar);
        var template = button.gameObject.AddComponent<EditorViewExitButton>();
        UiKit.Set(template, "txtComponent", UiKit.Add<Text>("label", button.gameObject));
        UiKit.Set(template, "icon", UiKit.Add<Image>("icon", button.gameObject));
        // The template stays hidden, so only clones show up in GetComponentsInChildren below.
        button.gameObject.SetActive(false);
        UiKit.Set(manager, "exit", template);
        bar.SetActive(true);
        int canvasExits = 0, otherExits = 0;
        try
        {
            Enable("退出画布编辑器", () => canvasExits++);
            // A second request with the same label still leaves one button, and the counts after
            // Clear show that the first exit is the one kept.
            Enable("退出画布编辑器", () => otherExits++);
            var shown = bar.GetComponentsInChildren<EditorViewExitButton>();
            var exit = Assert.Single(shown);
            Assert.NotSame(template, exit);
            Assert.True((bool)UiKit.Call(exit, "CheckLabel", "退出画布编辑器"));

            // 关闭时可以顺带执行它的退出
            Clear("退出画布编辑器", true);
            Assert.Equal(1, canvasExits);
            Assert.Equal(0, otherExits);
            Assert.False(exit.gameObject.activeSelf);
            // Clearing also empties the manager's frontEvents list.
            Assert.Empty((System.Collections.IList)UiKit.Get(manager, "frontEvents"));

            Enable("退出镜头编辑", () => otherExits++);
            // With runExit false, the exit is dropped without being called.
            Clear("退出镜头编辑", false);
            Assert.Equal(0, otherExits);
            Assert.Empty((System.Collections.IList)UiKit.Get(manager, "frontEvents"));
        }
        finally
        {
            Object.DestroyImmediate(bar);
            // Init runs so the static EditorViewEvents list is left as Init sets it for later
            // tests.
            UiKit.Call(typeof(EditorViewEvents), "Init");
        }
        // 没有视图栏时什么也不做
        Enable("退出", () => canvasExits++);
        Clear("退出", true);
        Assert.Equal(1, canvasExits);
    }
}
