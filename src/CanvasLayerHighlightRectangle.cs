/*
 * Draws a hover outline over one graphic by copying that graphic's anchors, size and anchored
 * position under the same parent. It hides whenever the target is null or already selected, and
 * Update checks this every frame so the outline disappears once the hovered graphic becomes
 * selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasLayerHighlightRectangle : RectMonoBehaviour
{
    /// <summary>
    /// 引用的 Behaviour。
    /// </summary>
    VisionGraphicBehaviour refer;

    internal void SetTarget(VisionGraphicBehaviour com)
    {
        refer = com;

        if (com == null)
        {
            gameObject.SetActive(false);
            return;
        }


        // Recursing with null clears the target and hides this object.
        if (com.isSelected)
        {
            /// 如果已经是选中，那么设置 null。
            SetTarget(null);
            return;
        };
        gameObject.SetActive(true);

        // Sharing the target's parent lets the copied anchor values place the outline exactly over
        // the target.
        transform.SetParent(com.transform.parent);
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;
        transform.localPosition = Vector3.zero;

        Rect.anchorMax = com.Rect.anchorMax;
        Rect.anchorMin = com.Rect.anchorMin;
        Rect.sizeDelta = com.Rect.sizeDelta;
        Rect.anchoredPosition = com.Rect.anchoredPosition;
    }

    private void Update()
    {
        if (refer.isSelected)
        {
            SetTarget(null);
        }
    }

    internal void OnInstantiateInit()
    {
        gameObject.SetActive(false);
        transform.localScale = Vector3.one;
        transform.rotation = Quaternion.identity;
        Rect.anchoredPosition = Vector3.zero;
    }
}
