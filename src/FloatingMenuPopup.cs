/*
 * Moves this popup within its parent by clamping a requested anchored position, and shows or hides
 * it by toggling its GameObject.
 */
using UnityEngine;

public class FloatingMenuPopup : RectMonoBehaviour
{
    public void UpdateLocation(Vector2 pos)
    {
        var r = (transform.parent as RectTransform).rect.size - Rect.rect.size;
        // Half the spare room per axis: a parent 800 wide with a popup 200 wide limits x to
        // -300..300.
        r /= 2f;

        pos.x = Mathf.Clamp(pos.x, -r.x, r.x);
        pos.y = Mathf.Clamp(pos.y, -r.y, r.y);

        Rect.anchoredPosition = pos;
    }

    public virtual void Show()
    {
        gameObject.SetActive(true);
    }

    public virtual void Hide()
    {
        gameObject.SetActive(false);
    }
}
