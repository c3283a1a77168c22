/*
 * Raises a serializable UnityEvent on any pointer click; subclasses may override the handler. Only
 * one instance is allowed per object.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

[DisallowMultipleComponent]
public class UserInteractableItem : UIBehaviour, IPointerClickHandler
{
    public UnityEvent onPointerClick = new UnityEvent();

    public virtual void OnPointerClick(PointerEventData eventData)
    {
        onPointerClick?.Invoke();
    }
}
