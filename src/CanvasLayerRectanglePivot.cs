/*
 * A handle on the selection frame that forwards every pointer and drag event to its parent frame,
 * passing itself so the frame knows which handle is in use. It registers with the frame in Start.
 * Handle selects the tool, and RepresentPivot is the normalized point the handle stands for, which
 * the resize tool reads.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CanvasLayerRectanglePivot : RectMonoBehaviour , IPointerEnterHandler, IPointerExitHandler, IPointerDownHandler, IPointerUpHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private CanvasLayerRectangle parent;

    public EdgeHandleType Handle;

    public Vector2 RepresentPivot;

    protected override void Start()
    {
        parent.Register(this);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        parent.OnBeginDrag(this, eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        parent.OnDrag(this, eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        parent.OnEndDrag(this, eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        parent.OnPointerDown(this, eventData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        parent.OnPointerEnter(this, eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        parent.OnPointerExit(this, eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        parent.OnPointerUp(this, eventData);
    }
}
