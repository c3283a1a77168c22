/*
 * Static handlers for editor view changes. The _EVENT_ methods take the bool that EditorViewEvents
 * passes, which is true when their view becomes active and false otherwise. The remaining
 * parameterless methods are tagged with global event names and enable the output window or the
 * editors.
 */
using UnityEngine;

public static class EditorUIStatic {

    /// <summary>
    /// Enabled hides the time scroll, activates the 3D scene and passes the opposite flag for the
    /// four named resource buttons. Disabled reverses all three.
    /// </summary>
    internal static void _EVENT_Prefer3DEditor(bool enabled)
    {
        var agent = Object.FindObjectOfType<ResourcesPanel>();
        if (agent)
        {
            agent.MessageButtonsSetStates(!enabled, new string[] {
                    "character","particles","audio","canvas"
                });
        }
        RulerHeaderDrawer.SetTimeScrollVisible(!enabled);
        Editor3DSceneStatic.SetActive(enabled);
    }

    /// <summary>
    /// Shows or hides the last level-art editor to match whether the stage view is active.
    /// </summary>
    internal static void _EVENT_PreferStageEditor(bool enabled)
    {
        if (enabled)
        {
            Editor3D_LevelArt.lastEditor.SetActive();
        }
        else
        {
            Editor3D_LevelArt.lastEditor.SetDeactive();
        }
    }

    internal static void _EVENT_PreferCameraEditor(bool enabled)
    {
        TalbevikDebug.NotImplementedMsg("_EVENT_PreferCameraEditor");
    }

    internal static void _EVENT_PreferCanvasEditor(bool enabled)
    {
        TalbevikDebug.NotImplementedMsg("_EVENT_PreferCanvasEditor");
    }

    [VisionGlobalEvents(eventName = "setEnableOutput")]
    static void SetEnableOuput()
    {
        VideoOutputWindow.singleton.gameObject.SetActive(true);
    }

    [VisionGlobalEvents(eventName = "setActiveCameraEditor")]
    static void SetActiveCameraEditor()
    {
        VAEditor2D.Enable();
    }

    [VisionGlobalEvents(eventName = "setStageEditor")]
    static void SetStageEditor()
    {
        VAEditor.TryEnable();
    }

    /// <summary>
    /// Besides enabling the editor, it asks the view manager to select the scene view.
    /// </summary>
    [VisionGlobalEvents(eventName = "setSceneEditor")]
    static void SetSceneEditor()
    {
        VAEditor.Enable();
        EditorViewManager.SetActiveNewState(EditorViewState .SceneEditor );
    }
}
