/*
 * A clickable block inside a clip bar that shows a label, keeps its length as the RectTransform
 * width, and raises onClicked on any pointer click; enter and exit do nothing.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CanvasLayerAnimateInfoClipBlock : RectMonoBehaviour,
    IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    [SerializeField]
    private Text text;

    internal UnityEvent onClicked = new UnityEvent();

    /// <summary>
    /// With no argument, the default placeholder label is used, which is what the clip's Start
    /// relies on.
    /// </summary>
    public void SetText(string txt = "无")
    {
        // The Text is looked up lazily, so SetText works even when no Text is assigned in the
        // inspector.
        if (text == null)
            text = GetComponentInChildren<Text>();
        text.text = txt;
    }

    public float GetLength()
    {
        return Rect.sizeDelta.x;
    }
    public void SetLength(float width)
    {
        var size = Rect.sizeDelta;
        size.x = width;
        Rect.sizeDelta = size;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
    }

    public void OnPointerExit(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        onClicked?.Invoke();
    }
}
