// Stand-in for Unity's engine (UnityEngine): DrivenRectTransformTracker, the record a layout keeps of the
// RectTransforms whose properties it drives. Only Unity's editor reads it (it greys them out); a player does nothing with it.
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
        public void Add(Object driver, RectTransform rectTransform, DrivenTransformProperties drivenProperties)
        {
        }

        public void Clear()
        {
        }
    }
}
