/*
 * Wires a view-bar entry toggle under a bar with a ToggleGroup and gives it an EditorView item. It
 * checks that the entry moves to the front, takes the label, joins the group and sizes to its
 * text, and that switching it on changes the view state and runs its named callback once. The
 * finally block restores the view state and removes the manager instance and the named event.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ViewBarEntryTests
{
    [Fact]
    public void AViewEntryGoesFirstInTheBarSizesToItsLabelAndTurningItOnSwitchesTheViewAndRunsItsCallback()
    {
        EditorMainKit.PutEditorData();
        // The current view state is kept so the finally block can put it back.
        var state = EditorViewManager.ViewState;
        var managerObject = new GameObject("view manager", typeof(RectTransform));
        var bar = new GameObject("view bar", typeof(RectTransform));
        int ran = 0;
        var events = UiKit.Type("Global").GetProperty("Event", BindingFlags.Public | BindingFlags.Static).GetValue(null);
        // The callback is registered under the same name that the item's ActiveCallback uses, so
        // switching the entry on can find it.
        UiKit.Call(events, "AddEvent", "view-bar-camera-view", (System.Action)(() => ran++));
        try
        {
            // The object is inactive when the manager is added, so Unity does not run the
            // manager's Awake or OnEnable; the manager is only installed as the static instance.
            managerObject.SetActive(false);
            UiKit.Set(typeof(EditorViewManager), "instance", managerObject.AddComponent<EditorViewManager>());
            var group = bar.AddComponent<ToggleGroup>();
            // A sibling added first puts the entry at index 1, so the assertion below shows that
            // SetItem moves it to 0.
            UiKit.Add<RectTransform>("other entry", bar);
            var entry = UiKit.Add<EditorViewEntryToggle>("entry", bar);
            var toggle = entry.gameObject.AddComponent<Toggle>();
            var label = UiKit.Add<Text>("label", entry.gameObject);
            UiKit.Set(entry, "txtComponent", label);
            UiKit.Set(entry, "icon", UiKit.Add<Image>("icon", entry.gameObject));

            // An icon name that matches nothing does not stop the rest of SetItem.
            entry.SetItem(new EditorView { ButtonName = "镜头编辑", Icon = "no-such-icon", ViewType = EditorViewState.CameraEditor, ActiveCallback = "view-bar-camera-view" });
            Assert.Equal(0, entry.transform.GetSiblingIndex());
            Assert.Equal("镜头编辑", label.text);
            Assert.Same(group, toggle.group);
            // The width is 20 plus the label's preferred width, with no term for an icon.
            Assert.Equal(20 + label.preferredWidth, entry.Rect.sizeDelta.x, 3);

            toggle.isOn = true;
            Assert.Equal(1, ran);
            Assert.Equal(EditorViewState.CameraEditor, EditorViewManager.ViewState);
            // Switching the entry off does not run the callback again.
            toggle.isOn = false;
            Assert.Equal(1, ran);
        }
        finally
        {
            UiKit.Call(typeof(EditorViewManager), "SetActiveState", state);
            UiKit.Set(typeof(EditorViewManager), "instance", null);
            UiKit.Call(events, "RemoveEvent", "view-bar-camera-view");
            Object.DestroyImmediate(bar);
            Object.DestroyImmediate(managerObject);
        }
    }
}
