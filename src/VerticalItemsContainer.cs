/*
 * Measures the vertical extent of its children in world Y, from the top edge of the first child to
 * the bottom edge of the last.
 */
using UnityEngine;

public class VerticalItemsContainer : MonoBehaviour {

    private RectTransform rectTransform;

    /// <summary>
    /// Falls back to 100×100 until Start has cached the RectTransform, or when the object has none.
    /// </summary>
    public Vector2 Size { get {
            if (rectTransform) {
                return rectTransform.rect.size;
            }
            return Vector2.one * 100;
        } }

    public float LastPointOffset;

    public float GetFirstPoint () {
        if (transform.childCount < 1) return 0;
        var c = transform.GetChild(0) as RectTransform;
        Vector2 rect = c.rect.size;
        // Treats the child's position as its centre: a centre at 300 with height 40 gives a top
        // edge at 320.
        return c.position.y + rect.y / 2;
    }

    public float GetLastPoint () {
        if (transform.childCount < 1) return 0;

        var c = transform.GetChild(transform.childCount - 1) as RectTransform;
        Vector2 rect = c.rect.size;
        return c.position.y - rect.y / 2;
    }

    public float GetPanelLength () {
        // Zero when there are no children, since both points return 0.
        return GetFirstPoint() - GetLastPoint();
    }

    public Vector2 PanelSize {
        get {
            return new Vector2(Size.x,GetPanelLength());
        }
    }

	void Start () {
        rectTransform = transform as RectTransform;
	}
}
