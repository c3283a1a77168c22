// Stand-in for Unity's UnityEngine.UI.LayoutGroup: padding and alignment, the active children it lays out and the sizes it asks for.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        /// <summary>
        /// There is no public childAlignment property here, unlike Unity, whose setter marks the
        /// layout for rebuild.
        /// </summary>
        [SerializeField] protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;

        public RectOffset padding
        {
            get => m_Padding;
            set { m_Padding = value; SetDirty(); }
        }

        protected RectTransform rectTransform => transform as RectTransform;

        protected List<RectTransform> rectChildren => m_RectChildren;

        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            for (int i = 0; i < rectTransform.childCount; i++)
            {
                // Every active RectTransform child counts here; Unity also leaves out children
                // whose ILayoutIgnorer has ignoreLayout set.
                if (rectTransform.GetChild(i) is RectTransform child && child.gameObject.activeInHierarchy) m_RectChildren.Add(child);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        public virtual float minWidth => m_TotalMinSize.x;
        public virtual float preferredWidth => m_TotalPreferredSize.x;
        public virtual float flexibleWidth => m_TotalFlexibleSize.x;
        public virtual float minHeight => m_TotalMinSize.y;
        public virtual float preferredHeight => m_TotalPreferredSize.y;
        public virtual float flexibleHeight => m_TotalFlexibleSize.y;
        public virtual int layoutPriority => 0;

        protected float GetTotalMinSize(int axis) => m_TotalMinSize.Get(axis);
        protected float GetTotalPreferredSize(int axis) => m_TotalPreferredSize.Get(axis);
        protected float GetTotalFlexibleSize(int axis) => m_TotalFlexibleSize.Get(axis);

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize = m_TotalMinSize.With(axis, totalMin);
            m_TotalPreferredSize = m_TotalPreferredSize.With(axis, totalPreferred);
            m_TotalFlexibleSize = m_TotalFlexibleSize.With(axis, totalFlexible);
        }

        // 0 left/top, 0.5 centre, 1 right/bottom.
        protected float GetAlignmentOnAxis(int axis)
        {
            return axis == 0 ? ((int)m_ChildAlignment % 3) * 0.5f : ((int)m_ChildAlignment / 3) * 0.5f;
        }

        // Where the children start so that the space they need sits at the alignment inside the padding.
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? m_Padding.horizontal : m_Padding.vertical);
            float surplus = rectTransform.rect.size.Get(axis) - requiredSpace;
            return (axis == 0 ? m_Padding.left : m_Padding.top) + surplus * GetAlignmentOnAxis(axis);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect != null) LayoutUtility.SetInsetAndSize(rect, axis, pos, size);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect != null) LayoutUtility.SetInsetAndSize(rect, axis, pos, rect.sizeDelta.Get(axis));
        }

        protected void SetDirty()
        {
            if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        /// <summary>
        /// Only enabling, disabling and the padding setter mark the layout here; Unity also marks
        /// it when the rect's size or its set of children changes.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }
    }
}
