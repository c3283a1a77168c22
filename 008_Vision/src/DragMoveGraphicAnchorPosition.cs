using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 拖动时移动自身的 anchoredPosition: 新位置 = 按下时的位置 + 指针移动的距离, lockOption 锁住的轴不动.
/// 子类在 OnMouseDown (按下) 和 OnMouseDrag (每次移动之后) 里加自己的处理.
/// </summary>
public class DragMoveGraphicAnchorPosition : RectMonoBehaviour, IPointerDownHandler, IDragHandler
{
    [Serializable]
    protected struct DragMoveSetting
    {
        public bool LookX, LookY;
    }

    [SerializeField] protected DragMoveSetting lockOption;

    private Vector2 downPosition;

    public virtual void OnPointerDown(PointerEventData eventData)
    {
        downPosition = Rect.anchoredPosition;
        OnMouseDown(eventData);
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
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
