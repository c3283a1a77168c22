/*
 * On Start, loads the editor UI, and also the debug module when the serialized flag is set.
 */
using static Vision.MovieDirector.Editor;
using UnityEngine;

public class LoadEditorUI:MonoBehaviour
{
    [SerializeField] private bool LoadDebugScene;

    private void Start()
    {
        App.LoadEditorUI();
        if (LoadDebugScene)
        {
            App.LoadDebugModule();
            Debug.Log("Debug module loaded.");
        }
    }
}
