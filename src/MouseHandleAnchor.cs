/*
 * Lets the user move or resize a RectTransform by dragging one of nine handles. The handle is
 * whichever MouseHandleAnchorProvider the pointer is over at the press. OnPointerDown records the
 * position, rect and pointer; each OnDrag then recomputes from that snapshot and the total pointer
 * movement, rather than adding per-frame deltas. OnPointerUp ends the drag and truncates size and
 * position to whole numbers.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseHandleAnchor : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public static HandleAnchor2D Anchor
    {
        get
        {
            // The provider's TextAnchor is cast by its integer value; with nothing hovered, the
            // result is none.
            return MouseHandleAnchorProvider.currentActived ? (HandleAnchor2D)MouseHandleAnchorProvider.currentActived.anchor : HandleAnchor2D.none;
        }
    }

    HandleAnchor2D HoldAnchor = HandleAnchor2D.none;
    Vector2 downAnchorPosition;
    Rect downRect;
    PointerDetail downPointer;
    RectTransform m_rect;
    RectTransform rectTransform
    {
        get
        {
            if (!m_rect)
            {
                m_rect = transform as RectTransform;
            }
            return m_rect;
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        switch (HoldAnchor)
        {
            case HandleAnchor2D.highLeft:
            case HandleAnchor2D.highCenter:
            case HandleAnchor2D.highRight:
            case HandleAnchor2D.CenterLeft:
            case HandleAnchor2D.CenterRight:
            case HandleAnchor2D.LowLeft:
            case HandleAnchor2D.LowCenter:
            case HandleAnchor2D.LowRight:
            {
                // The integer splits into row and column offsets of -1, 0 or 1; e.g. 8 gives v =
                // 8/3-1 = 1 and h = 8%3-1 = 1.
                var v = (int)HoldAnchor / 3 - 1;
                var h = (int)HoldAnchor % 3 - 1;
                // Edge and corner handles shift the position by half the pointer movement on each
                // axis where they sit off centre, alongside the size change below.
                DragMove(Mathf.Abs(0.5f * h),Mathf.Abs(0.5f * v),eventData);
                DragResize(eventData, v, h);
                break;
            }
            case HandleAnchor2D.Center:
                DragMove(1,1,eventData);
                break;
            default:
            case HandleAnchor2D.none:
                break;
        }
    }

    private void DragResize(PointerEventData eventData, int v, int h)
    {
        var delta = eventData.position - downPointer.position;
        // 0.CompareTo(v) is 1 for v = -1, 0 for v = 0 and -1 for v = 1, so height grows when a
        // top-row handle moves up or a bottom-row one moves down.
        delta.y *= 0.CompareTo(v);
         delta.x *= h;
        rectTransform.sizeDelta = downRect.size + delta;
    }

    private void DragMove(float vx,float vy,PointerEventData eventData)
    {
        var delta = eventData.position - downPointer.position;
 
        delta.x *= vx;
        delta.y *= vy;
        rectTransform.anchoredPosition = downAnchorPosition + delta;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        HoldAnchor = Anchor;
        downAnchorPosition = rectTransform.anchoredPosition;
        downRect = rectTransform.rect;
        downPointer = new PointerDetail(eventData);
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        HoldAnchor = HandleAnchor2D.none;
        ClampToInt();
    }

    private void ClampToInt()
    {
        var sizeDelta = rectTransform.sizeDelta;
        // Casting truncates toward zero, e.g. 12.8 becomes 12 and -3.7 becomes -3.
        rectTransform.sizeDelta = new Vector2((int)sizeDelta.x, (int)sizeDelta.y);
        var anchoredPos = rectTransform.anchoredPosition;
        rectTransform.anchoredPosition = new Vector2((int)anchoredPos.x, (int)anchoredPos.y);
    }
}



public struct PointerDetail
{
    public Vector2 pressPosition;
    public Vector2 delta;
    public Vector2 position;

    public PointerDetail(PointerEventData data)
    {
        // pressPosition and position both take the current position, so they are equal when
        // recorded at pointer down.
        pressPosition = data.position;
        delta = data.delta;
        position = data.position;
    }
}
