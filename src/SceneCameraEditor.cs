/*
 * Editor subclass that only sets its EditorName; Run does nothing.
 */
using UnityEngine;
using Object = UnityEngine.Object;
using HC = TalbevikCor;
using Debug = UnityEngine.Debug;

public class SceneCameraEditor : editorbase
{
    internal SceneCameraEditor()
    {
        EditorName = "SceneCameraEditor";
    }

    public override void Run() { }
}
