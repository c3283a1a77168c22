/*
 * Handle graphics tint themselves on hover. A static Current holds the hovered handle, and Flag
 * reports its kind, or None when no handle is hovered. Entering one handle restores the previous
 * handle's normal color.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ContentEditorGUIHandles : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public enum ContentEditorGUIHandle
    {
        Left, Center, Right, None
    }

    public Color Normal, Hightlight;

    private static ContentEditorGUIHandles Current;

    public static ContentEditorGUIHandle Flag
    {
        get
        {
            if (Current)
            {
                return Current.flag;
            }
            return ContentEditorGUIHandle.None;
        }
    }

    public ContentEditorGUIHandle flag;

    private void Start()
    {
        DeActive();
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        Current?.DeActive();
        Current = this;
        Current.Active();
    }

    void DeActive()
    {
        try
        {
            // A missing Graphic throws here, and the empty catch absorbs it.
            GetComponent<Graphic>().color = Normal;
        }
        catch { }
    }
    void Active()
    {
        GetComponent<Graphic>().color = Hightlight;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Clears only when this handle is still current, so leaving a handle that was already
        // replaced keeps the newer one.
        if (Current == this)
        {
            Current?.DeActive();
            Current = null;
        }
    }
}
