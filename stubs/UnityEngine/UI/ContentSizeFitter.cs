// Stand-in for Unity's UnityEngine.UI.ContentSizeFitter: sizes its own rect to the min or preferred size of its layout elements.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ContentSizeFitter : UIBehaviour, ILayoutSelfController
    {
        public enum FitMode
        {
            Unconstrained,
            MinSize,
            PreferredSize
        }

        [SerializeField] FitMode m_HorizontalFit = FitMode.Unconstrained;
        [SerializeField] FitMode m_VerticalFit = FitMode.Unconstrained;

        public FitMode horizontalFit
        {
            get => m_HorizontalFit;
            set { if (m_HorizontalFit != value) { m_HorizontalFit = value; SetDirty(); } }
        }

        public FitMode verticalFit
        {
            get => m_VerticalFit;
            set { if (m_VerticalFit != value) { m_VerticalFit = value; SetDirty(); } }
        }

        RectTransform rectTransform => transform as RectTransform;

        void Fit(int axis)
        {
            var fit = axis == 0 ? m_HorizontalFit : m_VerticalFit;
            if (fit == FitMode.Unconstrained) return;
            float size = fit == FitMode.MinSize ? LayoutUtility.GetMinSize(rectTransform, axis) : LayoutUtility.GetPreferredSize(rectTransform, axis);
            LayoutUtility.SetSize(rectTransform, axis, size);
        }

        public virtual void SetLayoutHorizontal() => Fit(0);

        public virtual void SetLayoutVertical() => Fit(1);

        void SetDirty()
        {
            if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        /// <summary>
        /// Unlike Unity's fitter, this one has no OnDisable, so disabling it marks no layout
        /// rebuild.
        /// </summary>
        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }
    }
}
