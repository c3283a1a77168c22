/*
 * Records a rect's lower-left corner in anchored coordinates together with its size.
 * GetPosition(pv) returns the point at normalized pv: for position (100,50), pivot (0.5,0.5) and
 * size (200,100), the corner is (0,0) and pv (1,1) gives (200,100).
 */
using UnityEngine;

internal class RectTransformSnap
{
    private Vector2 pos00;
    private Vector2 size;

    public RectTransformSnap(RectTransform rect)
    {
        pos00 = rect.anchoredPosition - rect.pivot * rect.rect.size;
        size = rect.rect.size;
    }

    public Vector2 GetSize()
    {
        return size;
    }

    public Vector2 GetPosition()
    {
        return GetPosition(Vector2.zero);
    }

    public Vector2 GetPosition(Vector2 pv)
    {
        return pos00 + pv * size;
    }
}
