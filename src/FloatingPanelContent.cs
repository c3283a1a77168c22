/*
 * Reports the current laid-out width of its RectTransform to the size driver.
 */
using UnityEngine;

public class FloatingPanelContent : RectMonoBehaviour
{
    public float width => Rect.rect.size.x;
}
