/*
 * Each physics step, copies the target's rotation, scale and anchored position onto Rect, and its
 * size delta enlarged by 3 on each axis.
 */
using UnityEngine;

public class TransformAutoSync : RectMonoBehaviour
{
    public RectTransform target;

    private void FixedUpdate()
    {
        if (target)
        {
            // For example, a target of 100 by 40 gives 103 by 43.
            Rect.sizeDelta = target.sizeDelta+ Vector2.one * 3;
            Rect.localRotation = target.localRotation;
            Rect.localScale = target.localScale;
            Rect.anchoredPosition = target.anchoredPosition;
        }
    }
}
