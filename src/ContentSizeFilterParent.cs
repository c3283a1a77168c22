/*
 * Forces this object's ContentSizeFitter to preferred size on both axes, then each FixedUpdate
 * copies its resulting sizeDelta plus sizeOffset to the parent RectTransform. For example, content
 * 100x40 with offset (10,10) gives the parent 110x50.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(ContentSizeFitter))]
public class ContentSizeFilterParent : MonoBehaviour {
    [SerializeField]
    private Vector2 sizeOffset=Vector2.zero;
    ContentSizeFitter filter;
    RectTransform rect;
    RectTransform irect;

    protected void Start() {
        filter = GetComponent<ContentSizeFitter>();
        if (filter) {
            filter.horizontalFit = ContentSizeFitter.FitMode.PreferredSize;
            filter.verticalFit = ContentSizeFitter.FitMode.PreferredSize;
        }
        rect = transform.parent as RectTransform;
        irect = transform as RectTransform;
    }

    private void FixedUpdate() {
        if (rect != null && irect != null) {
            rect.sizeDelta = irect.sizeDelta+ sizeOffset;
        }
    }
}
