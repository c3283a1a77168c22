/*
 * Sets how many tick lines two EulerImage components draw, based on the rect width and a unit
 * clamped to 30–130.
 */
using UnityEngine;

public class TimelineRulerProvider : MonoBehaviour
{
    [SerializeField, Range(30, 130)] private int unit = 100;
    private RectTransform m_Rect;
    [SerializeField]
    EulerImage small, edge;

    public RectTransform Rect
    {
        get
        {
            if (!m_Rect) m_Rect = transform as RectTransform;

            return m_Rect;
        }
    }

    internal void SetUnit(float unit)
    {
        // The value is truncated, then clamped to 30–130; the ruler redraws straight away.
        this.unit = (int)unit;
        this.unit = Mathf.Clamp(this.unit,30,130);
        Redraw();
    }

    private void Redraw()
    {
        // A width of 500 at unit 100 gives 50 small ticks and 5 edge ticks. The edge ticks are
        // only set when the small image exists.
        float x = Rect.rect.size.x * 10 / unit;
        if (small)
        {
            small.SetLineCont(x);
            if (edge)
            {
                edge.SetLineCont(x / 10);
            }
        }
    }
}
