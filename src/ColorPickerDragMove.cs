/*
 * Dragging this element moves a separate target RectTransform by the pointer's total movement
 * since the press, starting from the target's position when the drag began.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ColorPickerDragMove : MonoBehaviour, IDragHandler, IBeginDragHandler
{
    [SerializeField]
    RectTransform target = null;

    Vector2 startPosition;

    public void OnBeginDrag(PointerEventData eventData)
    {
        startPosition = target.anchoredPosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        target.anchoredPosition = startPosition + (eventData.position - eventData.pressPosition);
    }
}
