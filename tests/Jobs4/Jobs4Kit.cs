using System;
using System.Reflection;
using UnityEngine;

namespace Jobs4
{
    // The scene view: a main camera and the ViewController that drives it, settled past the view ball's one-second alignment.
    sealed class MainView : IDisposable
    {
        public readonly Camera Camera;
        public readonly GameObject Controller;
        public readonly Transform Ball;

        public MainView()
        {
            var cam = new GameObject("main camera");
            cam.tag = "MainCamera";
            Camera = cam.AddComponent<Camera>();
            Controller = new GameObject("view controller");
            Controller.AddComponent<ViewController>();
            Ball = (Transform)typeof(ViewController).GetProperty("ViewControlBall", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            for (int i = 0; i < 4; i++) EngineLoop.RunFrame(0.5f);
        }

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(Controller);
            UnityEngine.Object.DestroyImmediate(Ball.gameObject);
            UnityEngine.Object.DestroyImmediate(Camera.gameObject);
        }
    }

    // The timeline panel a scene would hold: a TimelineGUIManager with its row prefabs, awake but not started.
    static class Jobs4Kit
    {
        public static TimelineGUIManager TimelinePanel(params TimeLineGUISample[] prefabs)
        {
            var go = new GameObject("timelines", typeof(RectTransform));
            go.SetActive(false);
            var manager = go.AddComponent<TimelineGUIManager>();
            var field = typeof(TimelineGUIManager).GetField("Prefabs", BindingFlags.Instance | BindingFlags.NonPublic);
            var entryType = field.FieldType.GetElementType();
            var entries = Array.CreateInstance(entryType, prefabs.Length);
            for (int i = 0; i < prefabs.Length; i++)
            {
                object entry = Activator.CreateInstance(entryType);
                entryType.GetField("Name").SetValue(entry, prefabs[i].GetType().Name);
                entryType.GetField("Sample").SetValue(entry, prefabs[i]);
                entries.SetValue(entry, i);
            }
            field.SetValue(manager, entries);
            go.SetActive(true);
            return manager;
        }
    }
}
