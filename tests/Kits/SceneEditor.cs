using System;
using UnityEngine;

// The scene's VAEditor as far as small parts read it (VAEditor.Editor and its timeline offset), without running its Awake.
sealed class SceneEditor : IDisposable
{
    readonly GameObject host = new GameObject("[VAEditor]");

    public SceneEditor()
    {
        host.SetActive(false);
        var editor = host.AddComponent<VAEditor>();
        UiKit.Set(editor, "GUIOffset", host.AddComponent<TimelineGUIOffset>());
        UiKit.Set(typeof(VAEditor), "Editor", editor);
    }

    public void Dispose()
    {
        UiKit.Set(typeof(VAEditor), "Editor", null);
        UnityEngine.Object.DestroyImmediate(host);
    }
}
