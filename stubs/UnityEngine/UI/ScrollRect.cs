// Stand-in for Unity's UnityEngine.UI.ScrollRect: normalizedPosition moves the content inside the viewport, as Unity computes it.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// Unlike Unity's ScrollRect, only normalizedPosition works: there is no dragging, scroll
    /// wheel, inertia, elasticity, linked scrollbars or onValueChanged event.
    /// </summary>
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] RectTransform m_Content;
        [SerializeField] RectTransform m_Viewport;

        RectTransform viewRect => m_Viewport != null ? m_Viewport : transform as RectTransform;

        // The content's rect in the viewport's space.
        Rect ContentInView()
        {
            var r = m_Content.rect;
            Vector2 min = viewRect.InverseTransformPoint(m_Content.TransformPoint(r.min));
            Vector2 max = viewRect.InverseTransformPoint(m_Content.TransformPoint(r.max));
            return new Rect(Mathf.Min(min.x, max.x), Mathf.Min(min.y, max.y), Mathf.Abs(max.x - min.x), Mathf.Abs(max.y - min.y));
        }

        float GetNormalized(int axis)
        {
            if (m_Content == null) return 0f;
            var content = ContentInView();
            var view = viewRect.rect;
            if (content.size.Get(axis) <= view.size.Get(axis)) return view.min.Get(axis) > content.min.Get(axis) ? 1f : 0f;
            return (view.min.Get(axis) - content.min.Get(axis)) / (content.size.Get(axis) - view.size.Get(axis));
        }

        void SetNormalized(float value, int axis)
        {
            if (m_Content == null) return;
            var content = ContentInView();
            var view = viewRect.rect;
            float hidden = content.size.Get(axis) - view.size.Get(axis);
            float move = view.min.Get(axis) - value * hidden - content.min.Get(axis);
            var local = m_Content.localPosition;
            m_Content.localPosition = axis == 0 ? new Vector3(local.x + move, local.y, local.z) : new Vector3(local.x, local.y + move, local.z);
        }

        public Vector2 normalizedPosition
        {
            get => new Vector2(GetNormalized(0), GetNormalized(1));
            set
            {
                SetNormalized(value.x, 0);
                SetNormalized(value.y, 1);
            }
        }
    }
}
