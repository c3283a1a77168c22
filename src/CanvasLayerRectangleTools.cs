/*
 * Base drag tool that moves a rect by the pointer's offset from the press point, converted to
 * canvas units. Begin must precede Draging because it captures the parent canvas and the starting
 * anchored position.
 */
using UnityEngine;
using UnityEngine.EventSystems;


public class CanvasLayerRectangleTools
{
    protected RectMonoBehaviour target;
    protected Vector2 anchorPosOri;
    public CanvasLayerRectanglePivot current;
    protected Canvas canvas;


    public CanvasLayerRectangleTools(RectMonoBehaviour target)
    {
        target.Rect.ResetPivot(Vector2.one * 0.5f);
        this.target = target;
    }

    public virtual void Begin(PointerEventData eventData)
    {
        canvas = target.GetComponentInParent<Canvas>();
        anchorPosOri = target.Rect.anchoredPosition;
    }

    public virtual void Draging(PointerEventData eventData)
    {
        // The offset is taken from the press point and added to the start position, so each event
        // sets an absolute position rather than accumulating steps.
        Vector2 deltaMove = eventData.position - eventData.pressPosition;
        deltaMove = canvas.ZoomFromScreenResolution(deltaMove);
        target.Rect.anchoredPosition = anchorPosOri + deltaMove;
    }

    public virtual void End(PointerEventData eventData)
    {

    }

}
