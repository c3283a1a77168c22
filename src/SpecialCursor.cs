/*
 * Provides a fixed cursor type to CustomCursor while the pointer is over this graphic. On
 * entering, the component becomes the single static owner and registers itself with CustomCursor.
 * InControl is true only for that owner. Exit, disable and destroy clear ownership only when this
 * is still the owner, so a newer owner is never cleared by an older one.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))] [DisallowMultipleComponent]
public class SpecialCursor : MonoBehaviour, IPointerEnterHandler, ICursorDriver, IPointerExitHandler
{
    public CursorType cursor = CursorType.Hand_Point;
    /// <summary>
    /// Shared by every SpecialCursor; it holds only the most recently entered instance.
    /// </summary>
    private static SpecialCursor single;
    public string DriverName => name;

    public bool InControl
    {
        get
        {
            // The Unity bool conversion makes this false once the owner has been destroyed.
            return single && single.Equals(this);
        }
    }

    public CursorType GetCursor()
    {
        return cursor;
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        single = this;

        CustomCursor.RegisterController(this);

    }
    public void OnPointerExit(PointerEventData eventData)
    {
        if (single == this)
        {
            single = null;
        }
    }
    void OnDisable()
    {
        if (single == this)
        {
            single = null;
        }
    }
    private void OnDestroy()
    {
        if (single == this)
        {
            single = null;
        }
    }
}
