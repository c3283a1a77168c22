// Stand-in for Unity's UnityEngine.UI.GridLayoutGroup: children in 100x100 cells, row by row from the upper left, as many to a row as fit.
using System;

namespace UnityEngine.UI
{
    public class GridLayoutGroup : LayoutGroup
    {
        /// <summary>
        /// Cell size and spacing have no public properties here, unlike Unity's cellSize and
        /// spacing, whose setters mark the layout for rebuild.
        /// </summary>
        [SerializeField] Vector2 m_CellSize = new Vector2(100f, 100f);
        [SerializeField] Vector2 m_Spacing = Vector2.zero;

        public override void CalculateLayoutInputHorizontal()
        {
            base.CalculateLayoutInputHorizontal();
            int preferredColumns = (int)Math.Ceiling(Math.Sqrt(rectChildren.Count));
            SetLayoutInputForAxis(
                m_Padding.horizontal + m_CellSize.x,
                m_Padding.horizontal + (m_CellSize.x + m_Spacing.x) * preferredColumns - m_Spacing.x,
                -1f, 0);
        }

        int ColumnCount()
        {
            float width = rectTransform.rect.size.x;
            return Math.Max(1, (int)Math.Floor((width - m_Padding.horizontal + m_Spacing.x + 0.001f) / (m_CellSize.x + m_Spacing.x)));
        }

        public override void CalculateLayoutInputVertical()
        {
            int rows = (int)Math.Ceiling(rectChildren.Count / (double)ColumnCount());
            float space = m_Padding.vertical + (m_CellSize.y + m_Spacing.y) * rows - m_Spacing.y;
            SetLayoutInputForAxis(space, space, -1f, 1);
        }

        public override void SetLayoutHorizontal()
        {
            foreach (var child in rectChildren)
            {
                child.anchorMin = Vector2.up;
                child.anchorMax = Vector2.up;
                child.sizeDelta = m_CellSize;
            }
        }

        public override void SetLayoutVertical()
        {
            int count = rectChildren.Count;
            if (count == 0) return;
            int columns = Mathf.Clamp(ColumnCount(), 1, count);
            int rows = (int)Math.Ceiling(count / (double)columns);
            float requiredX = columns * m_CellSize.x + (columns - 1) * m_Spacing.x;
            float requiredY = rows * m_CellSize.y + (rows - 1) * m_Spacing.y;
            float startX = GetStartOffset(0, requiredX);
            float startY = GetStartOffset(1, requiredY);
            // Rows always fill from the upper left; Unity's startCorner, startAxis and constraint
            // settings have no counterpart.
            for (int i = 0; i < count; i++)
            {
                int x = i % columns;
                int y = i / columns;
                SetChildAlongAxis(rectChildren[i], 0, startX + (m_CellSize.x + m_Spacing.x) * x, m_CellSize.x);
                SetChildAlongAxis(rectChildren[i], 1, startY + (m_CellSize.y + m_Spacing.y) * y, m_CellSize.y);
            }
        }
    }
}
