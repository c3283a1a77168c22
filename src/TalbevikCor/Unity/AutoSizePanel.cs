using UnityEngine;

namespace TalbevikCor.Unity
{
    /// <summary>
    /// 面板的高度跟随子物体: SetDirty 之后, 在这一帧的 LateUpdate 里把高度设为显示中的子物体
    /// 在竖直方向上占据的范围 (没有显示中的子物体时为 0).
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class AutoSizePanel : MonoBehaviour
    {
        bool m_Dirty;

        public void SetDirty()
        {
            m_Dirty = true;
        }

        void LateUpdate()
        {
            if (!m_Dirty)
            {
                return;
            }
            m_Dirty = false;
            RectTransform self = (RectTransform)transform;
            bool any = false;
            float top = 0, bottom = 0;
            for (int i = 0; i < self.childCount; i++)
            {
                RectTransform child = self.GetChild(i) as RectTransform;
                if (child == null || !child.gameObject.activeSelf)
                {
                    continue;
                }
                Rect rect = child.rect;
                float childTop = child.localPosition.y + rect.yMax;
                float childBottom = child.localPosition.y + rect.yMin;
                top = any ? Mathf.Max(top, childTop) : childTop;
                bottom = any ? Mathf.Min(bottom, childBottom) : childBottom;
                any = true;
            }
            Vector2 size = self.sizeDelta;
            size.y = any ? top - bottom : 0;
            self.sizeDelta = size;
        }
    }
}
