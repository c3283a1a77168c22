/*
 * Every FixedUpdate, lays out children in a grid from the top-left. Each one gets a top-left pivot
 * and anchors, the fixed size, and a position from its index. Children beyond the capacity that
 * fits in width by the screen height minus top and bottom are left untouched.
 */
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 仅支持左上角对齐。
/// </summary>
public class LimitedPanel : UIBehaviour
{
    [SerializeField]
    float width = 300;

    [SerializeField]
    Vector2 size = Vector2.zero;
    [Tooltip("有且仅有左上角偏移生效")]
    [SerializeField] Vector2 padding_offset = Vector2.zero;
    [SerializeField] Vector2 spacing = Vector2.zero;

    [SerializeField]
    int top;
    [SerializeField]
    int bottom;


    /// <summary>
    /// Despite the name, this holds items per row, which GetMaxCount sets before GetPositionByIndex
    /// reads it.
    /// </summary>
    float m_maxRowCount = 3;
    float m_maxColCount = 99;

    float height => (Screen.height - top - bottom);

    Vector2 size_offset => spacing + size;

    private void FixedUpdate()
    {
        RecalculateLayout();
    }

    private void RecalculateLayout()
    {
        int childCount = transform.childCount;
        float maxc = GetMaxCount();

        for (int i = 0; i < childCount; i++)
        {
            RectTransform rect = transform.GetChild(i) as RectTransform;

            // With width 300, spacing 0 and size.x 100, three fit per row.
            if (maxc < i + 1)
                break;

            if (rect)
            {
                rect.pivot = Vector3.up;
                rect.sizeDelta = size;
                rect.anchorMin = rect.anchorMax = Vector3.up;
                rect.anchoredPosition = GetPositionByIndex(i);
            }
        }
    }

    public uint GetMaxCount()
    {
        m_maxRowCount = (int)((width + spacing.x) / (size.x + spacing.x));
        // The trailing spacing is added back, so n cells need n·size + (n−1)·spacing.
        m_maxColCount = (int)((height + spacing.y) / (size.y + spacing.y));

        return (uint)(m_maxColCount * m_maxRowCount);
    }

    private Vector2 GetPositionByIndex(int i)
    {
        // Guards the division below when not even one item fits across.
        m_maxRowCount = m_maxRowCount == 0 ? 1 : m_maxRowCount;

        int row = i / (int)m_maxRowCount;

        int col = i % (int)m_maxRowCount;

        // Index 4 with three per row gives row 1 and col 1, at (size_offset.x, -size_offset.y)
        // plus padding_offset.
        return size_offset * new Vector2(col, -row) + padding_offset;
    }


}
