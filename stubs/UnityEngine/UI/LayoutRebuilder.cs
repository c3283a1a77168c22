// Stand-in for Unity's UnityEngine.UI.LayoutRebuilder: runs the layout pass (sizes asked bottom-up, then set top-down, width before height).
// Unity rebuilds a marked layout before the next render; with nothing rendered, this stand-in rebuilds it at once.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class LayoutRebuilder
    {
        static bool s_Rebuilding;

        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null || s_Rebuilding) return;
            s_Rebuilding = true;
            try
            {
                Calculate(layoutRoot, e => e.CalculateLayoutInputHorizontal());
                Control(layoutRoot, c => c.SetLayoutHorizontal());
                Calculate(layoutRoot, e => e.CalculateLayoutInputVertical());
                Control(layoutRoot, c => c.SetLayoutVertical());
            }
            finally
            {
                s_Rebuilding = false;
            }
        }

        // Rebuilds from the topmost enabled layout group above rect, when there is a layout controller there.
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null || s_Rebuilding) return;
            var root = rect;
            while (root.parent is RectTransform parent && Enabled<ILayoutGroup>(parent).Any()) root = parent;
            if (!Enabled<ILayoutController>(root).Any()) return;
            ForceRebuildLayoutImmediate(root);
        }

        internal static IEnumerable<T> Enabled<T>(Component rect)
        {
            return rect.GetComponents<Component>().Where(c => !(c is Behaviour b) || b.isActiveAndEnabled).OfType<T>();
        }

        static IEnumerable<RectTransform> Children(RectTransform rect)
        {
            for (int i = 0; i < rect.childCount; i++)
            {
                if (rect.GetChild(i) is RectTransform child) yield return child;
            }
        }

        // Children first, then the elements of rect; a subtree without a layout group is its own root.
        static void Calculate(RectTransform rect, Action<ILayoutElement> action)
        {
            var elements = Enabled<ILayoutElement>(rect).ToList();
            if (elements.Count == 0 && !Enabled<ILayoutGroup>(rect).Any()) return;
            foreach (var child in Children(rect)) Calculate(child, action);
            foreach (var e in elements) action(e);
        }

        // Self controllers (fitters) first, then groups, then the children.
        static void Control(RectTransform rect, Action<ILayoutController> action)
        {
            var controllers = Enabled<ILayoutController>(rect).ToList();
            if (controllers.Count == 0) return;
            foreach (var c in controllers.OfType<ILayoutSelfController>()) action(c);
            foreach (var c in controllers.Where(c => !(c is ILayoutSelfController))) action(c);
            foreach (var child in Children(rect)) Control(child, action);
        }
    }

    // One axis of a vector: 0 is x, 1 is y.
    internal static class Axis
    {
        public static float Get(this Vector2 v, int axis) => axis == 0 ? v.x : v.y;

        public static Vector2 With(this Vector2 v, int axis, float value) => axis == 0 ? new Vector2(value, v.y) : new Vector2(v.x, value);
    }

    // The sizes a rect asks for: the highest-priority element that gives a value, as Unity's LayoutUtility.
    internal static class LayoutUtility
    {
        static float Get(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            float value = defaultValue;
            int priority = int.MinValue;
            foreach (var e in LayoutRebuilder.Enabled<ILayoutElement>(rect))
            {
                float v = property(e);
                if (v < 0f) continue;
                if (e.layoutPriority > priority)
                {
                    priority = e.layoutPriority;
                    value = v;
                }
                else if (e.layoutPriority == priority && v > value)
                {
                    value = v;
                }
            }
            return value;
        }

        public static float GetMinSize(RectTransform rect, int axis) =>
            Get(rect, e => axis == 0 ? e.minWidth : e.minHeight, 0f);

        public static float GetPreferredSize(RectTransform rect, int axis) =>
            Mathf.Max(GetMinSize(rect, axis), Get(rect, e => axis == 0 ? e.preferredWidth : e.preferredHeight, 0f));

        public static float GetFlexibleSize(RectTransform rect, int axis) =>
            Get(rect, e => axis == 0 ? e.flexibleWidth : e.flexibleHeight, 0f);

        static Vector2 ParentSize(RectTransform rect) => rect.parent is RectTransform p ? p.rect.size : Vector2.zero;

        // RectTransform.SetSizeWithCurrentAnchors: the size along axis, anchors kept.
        public static void SetSize(RectTransform rect, int axis, float size)
        {
            rect.sizeDelta = rect.sizeDelta.With(axis, size - ParentSize(rect).Get(axis) * (rect.anchorMax.Get(axis) - rect.anchorMin.Get(axis)));
        }

        // RectTransform.SetInsetAndSizeFromParentEdge from the left (axis 0) or top (axis 1) edge.
        public static void SetInsetAndSize(RectTransform rect, int axis, float inset, float size)
        {
            bool fromTop = axis == 1;
            float anchor = fromTop ? 1f : 0f;
            rect.anchorMin = rect.anchorMin.With(axis, anchor);
            rect.anchorMax = rect.anchorMax.With(axis, anchor);
            rect.sizeDelta = rect.sizeDelta.With(axis, size);
            float pivot = rect.pivot.Get(axis);
            rect.anchoredPosition = rect.anchoredPosition.With(axis, fromTop ? -inset - size * (1f - pivot) : inset + size * pivot);
        }
    }
}
