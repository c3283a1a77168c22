/*
 * Creates a VisionEditor with a canvas-layer creation editor on Awake and runs it every frame.
 */
using UnityEngine;

public class VisionEditorBehaviour : MonoBehaviour
{
    private VisionEditor Editor;

    void Awake()
    {
        Editor = new VisionEditor();
        Editor.AddEditor(new IEditor[] { new EditorCreateCanvasLayer() });
    }

    void Update()
    {
        Editor.Run();
    }
}
