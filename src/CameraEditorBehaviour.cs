/*
 * Keeps a single camera editor UI instance. The instance is created on demand from a prefab looked
 * up by name, placed under the EditorUI canvas, and asked to refresh its timeline ruler.
 */
using UnityEngine;
public class CameraEditorBehaviour : MonoBehaviour
{
    [SerializeField]
    private CameraEditorTimelineRuler ruler;
    /// <summary>
    /// Cleared in OnDestroy, so the next CheckGuiObject call builds a fresh instance.
    /// </summary>
    static CameraEditorBehaviour singleton;

    void refresh()
    {
        ruler.Refresh();
    }

    void OnDestroy()
    {
        singleton = null;
    }

    /// <summary>
    /// Returns true when an instance already exists or one was just created. It returns false when
    /// no EditorUI is in the scene.
    /// </summary>
    private static bool CheckGuiObject()
    {
        if (singleton)
        {
            return true;
        }
        string name = "Camera Editor";

        var editorUI = GameObject.FindObjectOfType<EditorUI>();
        
        if (editorUI)
        {
            var prefab = Global.Data.Get<CameraEditorBehaviour>(name);
            // Expects this exact child path. Transform.Find returns null for a missing child, and
            // chaining the second Find on that null throws.
            var parent = editorUI.transform.Find("Camera-TopMost-pixelPerfect").Find("Canvas");
            singleton = GameObject.Instantiate<CameraEditorBehaviour>(prefab, parent);
            singleton.name = name;
        }
        return singleton;
    }
    internal static void SetMenuState(bool v)
    {
    }
}
