using System.Collections.Generic;
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Editor = Vision.MovieDirector.Editor;

[Collection("UnityEngine loop")]
public class ResourceTabsTests
{
    class Listener : IMediator
    {
        public readonly List<string> Heard = new List<string>();
        public string mediatorName { get; set; } = "resource tabs listener";
        public string[] listNotificationInterests() => new[] { "DrawResourcePanelAudio", "DrawResourcePanelScene" };
        public void HandleNotification(Notification n) => Heard.Add(n.name);
        public void SendNotification(string name, object data = null) { }
    }

    static ResourcesPanelTabitem Tab(string name, GameObject parent)
    {
        var toggle = UiKit.Add<Toggle>(name, parent);
        return toggle.gameObject.AddComponent<ResourcesPanelTabitem>();
    }

    [Fact]
    public void SwitchingATabOnAsksForItsPanelAndNamedTabsCanBeHidden()
    {
        var panel = UiKit.Add<ResourcesPanel>("resources");
        var audio = Tab("Audio", panel.gameObject);
        var scene = Tab("Scene", panel.gameObject);
        UiKit.Set(panel, "messageButtons", new[] { audio, scene });
        var listener = new Listener();
        Editor.Notifications.RegisterMediator(listener);
        try
        {
            EngineLoop.RunFrame(0.02f);
            audio.GetComponent<Toggle>().isOn = true;
            audio.GetComponent<Toggle>().isOn = false;
            scene.GetComponent<Toggle>().isOn = true;
            Assert.Equal(new[] { "DrawResourcePanelAudio", "DrawResourcePanelScene" }, listener.Heard);
            Assert.Equal(new[] { "Audio", "Scene", "Create" }, panel.listNotificationInterests());

            Jobs2Kit.Call(typeof(ResourcesPanel), "MessageButtonsSetStates", panel, false, new[] { "Scene", "Nothing" });
            Assert.True(audio.gameObject.activeSelf);
            Assert.False(scene.gameObject.activeSelf);
        }
        finally
        {
            Editor.Notifications.RemoveMediator(listener.mediatorName);
            Editor.Notifications.RemoveMediator(panel.mediatorName);
            Object.DestroyImmediate(panel.gameObject);
        }
    }
}
