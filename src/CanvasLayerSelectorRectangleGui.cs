/*
 * Frame that draws the bounding box of the selected graphics, scaled from target-canvas units into
 * its parent's space. Redraw hides the frame when there are no targets.
 */
using UnityEngine;

public class CanvasLayerSelectorRectangleGui : RectMonoBehaviour
{
    public CanvasLayerSelectorRectangle Parent { get; internal set; }

    internal void Redraw()
    {
        VisionGraphicBehaviour[] targets = Parent.targets;
        if (targets == null || targets.Length == 0)
        {
            gameObject.SetActive(false);
            return;
        }
        gameObject.SetActive(true);
        // The bounds start at opposite infinities so the first target sets them.
        float h = float.NegativeInfinity;
        float l = float.PositiveInfinity;
        float ll = float.PositiveInfinity;
        float hh = float.NegativeInfinity;
        foreach (var item in targets)
        {
            RectTransform rect = item.Rect;
            // Each rect spans anchoredPosition plus and minus half its size; a target at (10,0) of
            // size (20,40) covers x 0 to 20 and y -20 to 20.
            Vector2 pivotCenter = (rect.anchoredPosition + rect.rect.size / 2);
            Vector2 anchorCenter = (rect.anchoredPosition - rect.rect.size / 2);
            h = Mathf.Max(h, pivotCenter.y, anchorCenter.y);
            l = Mathf.Min(l, pivotCenter.y, anchorCenter.y);
            ll = Mathf.Min(ll, pivotCenter.x, anchorCenter.x);
            hh = Mathf.Max(hh, pivotCenter.x, anchorCenter.x);
        }

        Vector2 t = new Vector2(hh, h);
        Vector2 f = new Vector2(ll, l);
        Vector2 size = t - f;
        Vector2 center = (t + f) / 2;

        float dScale = ComputeDownScale();
        // Box centre and size are multiplied by the down scale to match the frame's parent.
        Rect.anchoredPosition = center * dScale;
        Rect.sizeDelta = size * dScale;
    }

    public float ComputeDownScale()
    {
        // Ratio of the parent's height to the target canvas height; a 540-high parent over a
        // 1080-high canvas gives 0.5.
        float value = (CanvasLayerEditor.targetCanvas as RectTransform).rect.size.y;
        return (transform.parent as RectTransform).rect.size.y / value;
    }
}
