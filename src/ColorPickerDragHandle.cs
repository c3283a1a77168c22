/*
 * A draggable handle that moves within 0..XMax and 0..YMax and reports each drag position as a
 * normalized pair through PointerPositionChanged. SetSV and GetSV convert between that pair and
 * the anchored position without raising the event.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ColorPickerDragHandle : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private RectTransform m_Rect;
    public RectTransform Rect
    {
        get
        {
            if (!m_Rect)
            {
                m_Rect = transform as RectTransform;
            }
            return m_Rect;
        }
    }
    private Graphic m_Graphic;
    public Graphic Graphic
    {
        get
        {
            if (!m_Graphic)
            {
                m_Graphic = GetComponent<Graphic>();
            }
            return m_Graphic;
        }
    }

    public float XMax, YMax;
    Vector2 downAnchorPosition;

    public void OnBeginDrag(PointerEventData eventData)
    {
        // Stores the start position so OnDrag adds the total pointer offset since press rather
        // than accumulating per-frame deltas.
        downAnchorPosition = Rect.anchoredPosition;
    }

    internal void SetAnchorPosition(Vector2 detal)
    {
        detal.x = Mathf.Clamp(detal.x, 0, XMax);
        detal.y = Mathf.Clamp(detal.y, 0, YMax);
        Rect.anchoredPosition = detal;
        // Normalizes after clamping, so XMax and YMax must be nonzero; e.g. XMax 200 and x 50
        // gives 0.25.
        detal.x /= XMax; detal.y /= YMax;
        detal = this.ClampSV(detal);
        PointerPositionChanged.Invoke(detal);
    }

    private Vector2 ClampSV(Vector2 v)
    {
        // Returns its input unchanged.
        return v;
    }

    public Vector2 GetSV()
    {
        Vector2 v = Rect.anchoredPosition;
        // Clamped again because SetSV may have placed the handle outside the range.
        v.x = Mathf.Clamp01(v.x / XMax);
        v.y = Mathf.Clamp01(v.y / YMax);
        v = ClampSV(v);
        return v;
    }

    public UnityVector2Event PointerPositionChanged = new UnityVector2Event();

    public void OnDrag(PointerEventData eventData)
    {
        Vector2 anchorPos = downAnchorPosition + (eventData.position - eventData.pressPosition);
        SetAnchorPosition(anchorPos);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
    }

    internal void SetSV(float s, float v)
    {
        // Places the handle directly, with no clamping and no PointerPositionChanged notification.
        Rect.anchoredPosition = new Vector2(s * XMax, v * YMax);
    }
}
