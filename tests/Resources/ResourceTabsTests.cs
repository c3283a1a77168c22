/*
 * Builds an inactive root holding a ResourcesPanel with Audio and Scene tabs, a
 * ResourcesPanelDrawer that maps tab keys to panels, and an empty panel used as ClearDefault.
 * After activation and one frame, the first tab's panel shows. Turning a tab on shows its panel
 * alone, and turning it off leaves that panel shown. A ClearPanel notification switches to the
 * empty panel, and MessageButtonsSetStates(false, names) hides the named tabs. In finally, the
 * mediators both components registered are removed by name before the objects are destroyed.
 */
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Editor = Vision.MovieDirector.Editor;
using Object = UnityEngine.Object;

[Collection("UnityEngine loop")]
public class ResourceTabsTests
{
    /// <summary>
    /// A tab item lives on the same object as its Toggle, which the tests flip to switch tabs.
    /// </summary>
    static ResourcesPanelTabitem Tab(string name, GameObject parent)
    {
        var toggle = UiKit.Add<Toggle>(name, parent);
        return toggle.gameObject.AddComponent<ResourcesPanelTabitem>();
    }

    // The drawer's inspector list: one (key, panel) pair per tab.
    static Array Panels(params (string key, ResourcesPanelBase panel)[] pairs)
    {
        // DarwProperties is a non-public nested type, so the array and its key and Panel fields
        // are filled by reflection.
        var type = typeof(ResourcesPanelDrawer).GetNestedType("DarwProperties", BindingFlags.NonPublic);
        var array = Array.CreateInstance(type, pairs.Length);
        for (int i = 0; i < pairs.Length; i++)
        {
            var item = Activator.CreateInstance(type);
            type.GetField("key").SetValue(item, pairs[i].key);
            type.GetField("Panel").SetValue(item, pairs[i].panel);
            array.SetValue(item, i);
        }
        return array;
    }

    [Fact]
    public void SwitchingATabOnShowsItsPanelAloneAndNamedTabsCanBeHidden()
    {
        var root = new GameObject("resources", typeof(RectTransform));
        // The root stays inactive while fields are set, so the components start up only once all
        // of them are wired.
        root.SetActive(false);
        var tabs = UiKit.Add<ResourcesPanel>("tabs", root);
        var audio = Tab("Audio", tabs.gameObject);
        var scene = Tab("Scene", tabs.gameObject);
        UiKit.Set(tabs, "messageButtons", new[] { audio, scene });
        var drawer = UiKit.Add<ResourcesPanelDrawer>("drawer", root);
        var audioPanel = UiKit.Add<ResourcesPanelEmpty>("audio panel", root);
        var scenePanel = UiKit.Add<ResourcesPanelEmpty>("scene panel", root);
        var empty = UiKit.Add<ResourcesPanelEmpty>("empty", root);
        UiKit.Set(drawer, "panelProperties", Panels(("Audio", audioPanel), ("Scene", scenePanel)));
        UiKit.Set(drawer, "ClearDefault", empty);
        try
        {
            root.SetActive(true);
            EngineLoop.RunFrame(0.02f);
            Assert.True(audioPanel.gameObject.activeSelf);
            Assert.False(scenePanel.gameObject.activeSelf);

            // Turning Scene on hides the Audio panel that was shown.
            scene.GetComponent<Toggle>().isOn = true;
            Assert.True(scenePanel.gameObject.activeSelf);
            Assert.False(audioPanel.gameObject.activeSelf);
            // 关掉一个页签不发消息
            scene.GetComponent<Toggle>().isOn = false;
            Assert.True(scenePanel.gameObject.activeSelf);

            Editor.Notifications.SendNotification("ClearPanel", null);
            // The ClearPanel notification shows the ClearDefault panel and hides the panel that
            // was shown.
            Assert.True(empty.gameObject.activeSelf);
            Assert.False(scenePanel.gameObject.activeSelf);

            // Nothing matches no tab and raises no error; only the Scene tab is hidden.
            UiKit.Call(tabs, "MessageButtonsSetStates", false, new[] { "Scene", "Nothing" });
            Assert.True(audio.gameObject.activeSelf);
            Assert.False(scene.gameObject.activeSelf);
        }
        finally
        {
            Editor.Notifications.RemoveMediator(drawer.mediatorName);
            Editor.Notifications.RemoveMediator(tabs.mediatorName);
            Object.DestroyImmediate(root);
        }
    }
}
