/*
 * Forwards begin drag, drag and end drag events to a SelectionRectangle, but only while
 * VAEditor2D.Activated is true, so the rectangle is drawn only in that mode.
 */
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.EventSystems;

public class SelectionClickable : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Must be assigned in the inspector, because it is dereferenced whenever drawing is allowed.
    /// </summary>
    [SerializeField] private SelectionRectangle rectangle;
    public void OnBeginDrag(PointerEventData eventData)
    {
        if (CanDrawRectangle())
            rectangle.OnBeginDrag(eventData);
    }
    public void OnDrag(PointerEventData eventData)
    {
        if (CanDrawRectangle())
            rectangle.OnDrag(eventData);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        if (CanDrawRectangle())
            rectangle.OnEndDrag(eventData);
    }
    private bool CanDrawRectangle()
    {
        return VAEditor2D.Activated;
    }
}
