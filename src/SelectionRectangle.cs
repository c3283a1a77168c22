/*
 * Draws a drag selection rectangle. It is hidden in Start, shown on begin drag, resized on each
 * drag from the press point to the current pointer, and hidden on end drag. Visibility uses
 * instant alpha fades on its own Graphic and on its first child's Graphic.
 */
using UnityEngine;
using UnityEngine.EventSystems;
public class SelectionRectangle : RectMonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private static SelectionRectangle instance;
    Vector2 beginPosition;
    private UnityEngine.UI.Graphic img;
    private UnityEngine.UI.Graphic childimg;
    protected override void Start()
    {
        base.Start();
        img = GetComponent<UnityEngine.UI.Graphic>();
        childimg = transform.GetChild(0).GetComponent<UnityEngine.UI.Graphic>();
        instance = this;
        setVisible(false);
    }
    protected override void OnDestroy()
    {
        base.OnDestroy();
        instance = null;
    }
    private void setVisible(bool visible)
    {
        this.img.CrossFadeAlpha(visible ? 1 : 0, 0, true);
        this.childimg.CrossFadeAlpha(visible ? 1 : 0, 0, true);
    }
    public void OnEndDrag(PointerEventData eventData)
    {
        setVisible(false);
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        var mp = eventData.pressPosition;
        // The start corner is the press position shifted by a fixed offset.
        beginPosition = mp - new Vector2(374f, 323f);
        setVisible(true);
    }
    public void OnDrag(PointerEventData eventData)
    {
        // Example: begin (100, 50) and drag delta (-30, 40) give p (70, 90). The position takes
        // the smaller coordinates (70, 50) and the size is (30, 40), so dragging left or down
        // still gives a positive size.
        var mp = eventData.position - eventData.pressPosition;
        var p = beginPosition + mp;
        Rect.anchoredPosition = GetButtonLeft(beginPosition, p);
        Rect.sizeDelta = GetSizeDelta(beginPosition, p);
    }
    Vector2 GetSizeDelta(Vector2 a, Vector2 b)
    {
        return new Vector2(Mathf.Abs(a.x - b.x), Mathf.Abs(a.y - b.y));
    }
    Vector2 GetButtonLeft(Vector2 a, Vector2 b)
    {
        return new Vector2(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y));
    }
}
