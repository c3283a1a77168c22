/*
 * Drives the frame tools. The active handle type picks the move, resize or rotate tool, and each
 * drag step runs that tool on the frame before calling CanvasLayerEditor's matching RectEdit
 * method. This order means the editor reads the frame after the tool has changed it and then
 * applies the change to the selected objects.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CanvasLayerRectangleEditor : editorbase
{
    private CanvasLayerRectangleEditor() : base()
    {
        EditorName = "2D对象编辑线框";
    }

    public CanvasLayerRectangle Rect { get; }

    CanvasLayerRectangleTools moveTool;
    CanvasLayerRectangleTool_Resize sizeTool;
    CanvasLayerRectangleTool_Rotate rotateTool;

    internal void SetRotateCenter(RectTransform rotateCenter)
    {
        rotateTool.SetCenter(rotateCenter);
    }

    /// <summary>
    /// Chains to the private constructor for the editor name; Rect must be set before the tools,
    /// because each tool receives it.
    /// </summary>
    public CanvasLayerRectangleEditor(CanvasLayerRectangle canvasLayerRectangle) : this() // 内部就直接调用了那个默认构造函数。
    {
        Rect = canvasLayerRectangle;

        moveTool = new CanvasLayerRectangleTools(Rect);
        sizeTool = new CanvasLayerRectangleTool_Resize(Rect);
        rotateTool = new CanvasLayerRectangleTool_Rotate(Rect);
    }

    private EdgeHandleType activeHandle;

    /// <summary>
    /// Any other handle type yields null, which BeginDrag, Draging and EndDrag skip through the
    /// null-conditional call.
    /// </summary>
    private CanvasLayerRectangleTools GetCurrentActived()
    {
        switch (activeHandle)
        {
            case EdgeHandleType.none:
                return moveTool;
            case EdgeHandleType.resize:
                return sizeTool;
            case EdgeHandleType.rotate:
                return rotateTool;
            default:
                return null;
        }
    }

    public void BeginDrag(PointerEventData data)
    {
        GetCurrentActived()?.Begin(data);

        CanvasLayerEditor.Instance.RectEditBegin();
    }

    public void Draging(PointerEventData data)
    {
        GetCurrentActived()?.Draging(data);

        CanvasLayerEditor.Instance.RectEditing();
    }

    public void EndDrag(PointerEventData data)
    {
        GetCurrentActived()?.End(data);

        CanvasLayerEditor.Instance.RectEditEnd();
    }

    private CanvasLayerRectanglePivot activePivot;

    internal void SetActiveHandle(EdgeHandleType handle)
    {
        this.activeHandle = handle;
    }

    /// <summary>
    /// A null pivot is stored but leaves the handle and tools unchanged; otherwise the pivot's
    /// handle picks the tool and the pivot becomes that tool's current handle.
    /// </summary>
    internal void SetActivePivot(CanvasLayerRectanglePivot pivot)
    {
        activePivot = pivot;
        if (activePivot == null)
        {
            return;
        }
        SetActiveHandle(pivot.Handle);
        GetCurrentActived().current = pivot;
    }

    public override string ToString()
    {
        return $"Tool:{activeHandle} \n" + GetCurrentActived()?.ToString();
    }
}
