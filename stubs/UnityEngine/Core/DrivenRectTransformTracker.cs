// Stand-in for Unity's engine (UnityEngine): DrivenRectTransformTracker, the record a layout keeps of the
// RectTransforms whose properties it drives (Unity's editor greys them out; a player only keeps the record).
using System.Collections.Generic;

namespace UnityEngine
{
    [System.Flags]
    public enum DrivenTransformProperties
    {
        None = 0,
        All = -1
    }

    public struct DrivenRectTransformTracker
    {
        List<KeyValuePair<RectTransform, DrivenTransformProperties>> m_Tracked;

        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
            if (m_Tracked == null) m_Tracked = new List<KeyValuePair<RectTransform, DrivenTransformProperties>>();
            m_Tracked.Add(new KeyValuePair<RectTransform, DrivenTransformProperties>(rectTransform, drivenProperties));
        }

        public void Clear() => m_Tracked?.Clear();
    }
}
