/*
 * Raises OnClicked only for right-button clicks on this UI element; other buttons are ignored.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class RightClickGraphic : MonoBehaviour, IPointerClickHandler
{
    public UnityEvent OnClicked = new UnityEvent();
    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            OnClicked?.Invoke();
        }
    }
}
