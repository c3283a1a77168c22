/*
 * Keeps its RectTransform stretched over the whole parent every frame by forcing anchors to 0..1
 * and both the size delta and the anchored position to zero.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class FullSizeCanvas : UIBehaviour
{
    RectTransform rect;
    protected override void Start()
    {
        rect = GetComponent<RectTransform>();
    }
    protected override void OnEnable()
    {
        // OnEnable runs before Start, so the RectTransform is fetched here as well; Update
        // therefore has it even if it runs before Start assigns it.
        if (!rect)
        {
            rect = GetComponent<RectTransform>();
        }
    }

    protected virtual void Update()
    {
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        rect.sizeDelta = Vector2.zero;
        rect.anchoredPosition = Vector3.zero;
    }
}
