/*
 * Builds the timeline scene pieces outside a loaded scene. MainView makes a main camera and a
 * ViewController and runs frames until start-up has finished. On Dispose it destroys what it made
 * and puts back two static fields. TimelinePanelKit makes an inactive content-row prefab, and it
 * makes a TimelineGUIManager whose Prefabs array holds the row samples it is given.
 */
using System;
using System.Reflection;
using UnityEngine;

// The scene view: a main camera and its ViewController, run past the view ball's one-second alignment.
sealed class MainView : IDisposable
{
    public readonly Camera Camera;
    public readonly Transform Ball;
    /// <summary>
    /// Both statics are read when the view is created, so that Dispose can restore what they held
    /// before, null included.
    /// </summary>
    readonly object levelArtBefore = UiKit.Get(typeof(Editor3D_LevelArt), "lastEditor"), keysBefore = UiKit.Get(typeof(ViewTool_UserKeys), "lastInstantiate");

    public MainView()
    {
        // ViewController.Start listens to the level-art editor
        if (levelArtBefore == null) new Editor3D_LevelArt();
        var cam = new GameObject("main camera");
        // Camera.main only finds cameras that carry this tag.
        cam.tag = "MainCamera";
        Camera = cam.AddComponent<Camera>();
        new GameObject("view controller").AddComponent<ViewController>();
        Ball = (Transform)UiKit.Get(typeof(ViewController), "ViewControlBall");
        // Four frames of 0.5 s make 2 s of game time, which is twice the alignment period.
        for (int i = 0; i < 4; i++) EngineLoop.RunFrame(0.5f);
    }

    public void Dispose()
    {
        // The controller is looked up here because the constructor keeps no reference to it, and
        // the ball came from a static field.
        UnityEngine.Object.DestroyImmediate(UnityEngine.Object.FindObjectOfType<ViewController>().gameObject);
        UnityEngine.Object.DestroyImmediate(Ball.gameObject);
        UnityEngine.Object.DestroyImmediate(Camera.gameObject);
        UiKit.Set(typeof(Editor3D_LevelArt), "lastEditor", levelArtBefore);
        UiKit.Set(typeof(ViewTool_UserKeys), "lastInstantiate", keysBefore);
    }
}

static class TimelinePanelKit
{
    // A content-row prefab with its clip pool, as the scene holds it.
    public static TimelineContent ContentRowPrefab()
    {
        var go = new GameObject("content row", typeof(RectTransform));
        // Kept inactive, so the component's Awake does not run and the row can serve as a prefab.
        go.SetActive(false);
        var row = go.AddComponent<TimelineContent>();
        var ds = typeof(TimelineContent).GetField("ds", BindingFlags.Instance | BindingFlags.NonPublic);
        // ds gets a new instance of its declared field type, made with the parameterless
        // constructor.
        ds.SetValue(row, Activator.CreateInstance(ds.FieldType));
        return row;
    }

    // The timeline panel: a TimelineGUIManager with its row prefabs, awake but not started.
    public static TimelineGUIManager TimelinePanel(params TimeLineGUISample[] prefabs)
    {
        var go = new GameObject("timelines", typeof(RectTransform));
        // Stays inactive while Prefabs is filled, so the manager's Awake sees the entries once
        // SetActive(true) runs.
        go.SetActive(false);
        var manager = go.AddComponent<TimelineGUIManager>();
        var field = typeof(TimelineGUIManager).GetField("Prefabs", BindingFlags.Instance | BindingFlags.NonPublic);
        var entryType = field.FieldType.GetElementType();
        var entries = Array.CreateInstance(entryType, prefabs.Length);
        for (int i = 0; i < prefabs.Length; i++)
        {
            var entry = Activator.CreateInstance(entryType);
            // Each entry's Name is the runtime type of its sample, so a subclass sample is entered
            // under its own class name.
            entryType.GetField("Name").SetValue(entry, prefabs[i].GetType().Name);
            entryType.GetField("Sample").SetValue(entry, prefabs[i]);
            entries.SetValue(entry, i);
        }
        field.SetValue(manager, entries);
        // Activating the object runs Awake now, and Start waits for the next frame, so the panel
        // comes back awake but not yet started.
        go.SetActive(true);
        return manager;
    }
}
