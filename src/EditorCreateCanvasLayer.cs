/*
 * Calls the canvas layer creator on the next Run after shouldActiveCanvasLayerCreator is set. The
 * flag is cleared first, so each request fires only once.
 */
using UnityEngine;

public class EditorCreateCanvasLayer : editorbase
{
    bool shouldActiveCanvasLayerCreator = false;

    public EditorCreateCanvasLayer()
    {
        EditorName = "创建CanvasLayer工具";
    }

    public override void Run()
    {
        if (shouldActiveCanvasLayerCreator)
        {
            ActiveCanvasLayerCreator();
        }
    }

    private void ActiveCanvasLayerCreator()
    {
        shouldActiveCanvasLayerCreator = false;
        CanvasLayerUtil.ActiveCreator("");
    }
}
