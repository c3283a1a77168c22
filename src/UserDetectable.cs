/*
 * Tracks which single detectable object the pointer is over, through one static field shared by
 * every subclass. Entering a new object first raises exit on the previous one, so at most one
 * object is hovered at a time. Subclasses subscribe to the two protected events from code, because
 * the events are not serialized.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class UserDetectable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [System.NonSerialized]
    protected UnityEvent OnMouseEnter = new UnityEvent();
    [System.NonSerialized]
    protected UnityEvent OnMouseExit = new UnityEvent();
    public static UserDetectable HoveredCurrent { get; private set; }
    public bool MouseOn { 
        get
        {
            return HoveredCurrent&&HoveredCurrent.Equals(this); 
        }
    }
    public void OnPointerEnter(PointerEventData eventData)
    {
        // Handles an enter that arrives before the previous object's exit, so the previous object
        // still gets its exit event.
        if (HoveredCurrent != null && HoveredCurrent != this)
        {
            HoveredCurrent.OnMouseExit.Invoke();
        }
        HoveredCurrent = this;
        OnMouseEnter.Invoke();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // An exit from an object that is no longer current is ignored, so it cannot clear a newer
        // hover.
        if (MouseOn)
        {
            HoveredCurrent = null;
            OnMouseExit.Invoke();
        }
    }
}
