/*
 * Holds the graphics framed by the selection outline and a frame GUI cloned from the
 * "ResizeRectangle" template on the first SetParent(Transform). Dragging a graphic moves it by the
 * pointer offset from the press divided by the frame's down scale, then redraws the frame.
 * SetParent(Transform) must run before UpdateTargets or Refresh, since gui is created there.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CanvasLayerSelectorRectangle
{

    private CanvasLayerSelectorRectangleGui gui;

    public VisionGraphicBehaviour[] targets;
    private Vector2 beginAnchorPos;
    private Vector2 beginMousePos;

    public CanvasLayerEditor Parent { get; private set; }

    internal CanvasLayerSelectorRectangle()
    {
    }

    internal void UpdateTargets(VisionGraphicBehaviour[] components)
    {
        targets = components;
        Refresh();
    }

    public void Refresh()
    {
        gui.Redraw();
    }

    internal void SetParent(Transform targetCanvas)
    {
        if (!gui)
            CreateGUI();
        // After reparenting, local scale, position and rotation are reset so the frame sits at the
        // canvas origin unscaled.
        gui.transform.SetParent(targetCanvas);
        gui.transform.localScale = Vector3.one;
        gui.transform.localPosition = Vector3.zero;
        gui.transform.localEulerAngles = Vector3.zero;
    }

    void CreateGUI()
    {
        var gui_templete = Global.Data.Get<CanvasLayerSelectorRectangleGui>("ResizeRectangle");
        gui = GameObject.Instantiate(gui_templete);
        gui.name = "选中对象线框";
        gui.Parent = this;
    }

    internal void SetParent(CanvasLayerEditor canvasLayerEditor)
    {
        Parent = canvasLayerEditor;
    }

    public float ComputeDownScale()
    {
        return gui.ComputeDownScale();
    }

    internal void onBeginDrag(VisionGraphicBehaviour com, PointerEventData eventData)
    {
        beginAnchorPos = com.Rect.anchoredPosition;
        beginMousePos = eventData.pressPosition;
    }

    internal void onDrag(VisionGraphicBehaviour com, PointerEventData eventData)
    {
        float dScale = ComputeDownScale();
        // Dividing by the down scale turns a screen offset into canvas units: with scale 0.5, a
        // 100-pixel move becomes 200.
        Vector2 ofs = (eventData.position - beginMousePos) / dScale;
        com.Rect.anchoredPosition = beginAnchorPos + ofs;
        Refresh();
    }

    internal void onEndDrag(VisionGraphicBehaviour com, PointerEventData eventData)
    {
        Debug.LogError("parent make an record");
    }
}
