/*
 * Moves a UI element when the user drags it. Pointer down saves the element's anchoredPosition and
 * clears isDraging, and each drag event recomputes the position from that saved value. Pointer up
 * only clears the flag. Subclasses hook in through the two empty virtual methods, which run after
 * the base handling.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 拖动时移动自身的 anchoredPosition: 新位置 = 按下时的位置 + 指针移动的距离, lockOption 锁住的轴不动.
/// 子类在 OnMouseDown (按下) 和 OnMouseDrag (每次移动之后) 里加自己的处理; isDraging 从开始移动到松开为 true.
/// </summary>
[RequireComponent(typeof(RectTransform))]
public class DragMoveGraphicAnchorPosition : RectMonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    [Serializable]
    protected struct DragMoveSetting
    {
        public bool LookX, LookY;
    }

    [SerializeField] protected DragMoveSetting lockOption;

    private Vector2 downPosition;

    protected bool isDraging { get; private set; }

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        downPosition = Rect.anchoredPosition;
        // Cleared here so OnMouseDown always sees false; a press that never moves does not set it.
        isDraging = false;
        OnMouseDown(eventData);
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        isDraging = false;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
        isDraging = true;
        // The offset is measured from pressPosition rather than summed across events. Example:
        // saved (100, 50), press at (300, 200), pointer now at (320, 190) gives (120, 40).
        var next = downPosition + (eventData.position - eventData.pressPosition);
        if (lockOption.LookX) next.x = downPosition.x;
        if (lockOption.LookY) next.y = downPosition.y;
        Rect.anchoredPosition = next;
        OnMouseDrag(eventData);
    }

    protected virtual void OnMouseDown(PointerEventData eventData)
    {
    }

    protected virtual void OnMouseDrag(PointerEventData eventData)
    {
    }
}
