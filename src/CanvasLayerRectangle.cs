/*
 * Holds the selection frame drawn over the canvas during editing. Its pivot handles register
 * themselves in Start, and their pointer and drag events are routed to a
 * CanvasLayerRectangleEditor, which runs the move, resize or rotate tool. UpdateOptions hides the
 * frame for an empty selection and, for a single object, copies that object's size, Z angle and
 * position scaled by ComputeDownScale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CanvasLayerRectangle : RectMonoBehaviour
{
    private CanvasLayerRectangleEditor editor;

    [SerializeField]
    private RectTransform rotateCenter;

    protected override void Awake()
    {
        editor = new CanvasLayerRectangleEditor(this);
        editor.SetRotateCenter(rotateCenter);
    }

    private List<CanvasLayerRectanglePivot> m_Pivots = new List<CanvasLayerRectanglePivot>();
    internal void Register(CanvasLayerRectanglePivot pivot)
    {
        m_Pivots.Add(pivot);
    }

    internal void UpdateOptions(VisionGraphicBehaviour[] coms = null)
    {
        if (coms == null || coms.Length == 0)
        {
            gameObject.SetActive(false);
            return;
        }

        gameObject.SetActive(true);

        var size = ComputeDownScale();

        // rectangle 的原点不会变化。

        VisionRectTransformTool.ResetPivot(Rect, Vector2.one * 0.5f);
        // With several objects the frame is shown and re-pivoted to its center but keeps its
        // previous size and position.
        if (coms.Length == 1)
        {
            var rect = coms[0].Rect;
            Rect.sizeDelta = rect.sizeDelta * size;
            Rect.localEulerAngles = rect.localEulerAngles.z * Vector3.forward;
            Rect.anchoredPosition = rect.anchoredPosition * size;
            return;
        }
    }

    internal void OnBeginDrag(CanvasLayerRectanglePivot pivot, PointerEventData eventData)
    {
        editor.BeginDrag(eventData);
    }

    internal void OnDrag(CanvasLayerRectanglePivot pivot, PointerEventData eventData)
    {
        editor.Draging(eventData);
    }

    internal void OnEndDrag(CanvasLayerRectanglePivot pivot, PointerEventData eventData)
    {
        editor.EndDrag(eventData);
    }

    internal void OnPointerDown(CanvasLayerRectanglePivot pivot, PointerEventData eventData)
    {
        // Turning off the drag threshold makes a drag start on the first movement, and the pressed
        // handle's tool is armed.
        eventData.useDragThreshold = false;
        editor.SetActivePivot(pivot);
    }

    internal void OnPointerUp(CanvasLayerRectanglePivot pivot, PointerEventData eventData)
    {

    }

    internal void OnPointerEnter(CanvasLayerRectanglePivot pivot, PointerEventData eventData)
    {
    }

    internal void OnPointerExit(CanvasLayerRectanglePivot pivot, PointerEventData eventData)
    {

    }

    internal void ClearRectangle()
    {
        Debug.Log($"计算选中内容的选框");
    }

    internal void OnBeginDrag(PointerEventData eventData)
    {
        OnBeginDrag(sprefers, eventData);
    }

    internal void OnEndDrag(PointerEventData eventData)
    {
        OnEndDrag(sprefers, eventData);
    }

    internal void OnDrag(PointerEventData eventData)
    {
        OnDrag(sprefers, eventData);
    }

    CanvasLayerRectanglePivot sprefers;
    internal void SetHandle(EdgeHandleType handle = EdgeHandleType.none)
    {
        // Takes the first registered pivot with the given handle, or null if none matches; a null
        // pivot leaves the editor's tool as it was.
        sprefers = m_Pivots.Find((p) =>
        {
            return p.Handle == handle;
        });
        editor.SetActivePivot(sprefers);
    }

    /// <summary>
    /// Ratio of the frame parent's height to the active canvas height. For example, a 1080-high
    /// canvas shown in a 540-high area gives 0.5.
    /// </summary>
    public float ComputeDownScale()
    {
        var canvas = CanvasLayerEditor.targetCanvas as RectTransform;
        float srcSizeY = canvas.rect.size.y;

        var editsizeY = (transform.parent as RectTransform).rect.size.y;
        return editsizeY / srcSizeY;
    }
}
