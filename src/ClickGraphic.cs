/*
 * Forwards pointer clicks as an event carrying the mouse button as an int.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickGraphic : MonoBehaviour, IPointerClickHandler
{
    public UnityIntEvent OnClicked = new UnityIntEvent();

    public void OnPointerClick(PointerEventData eventData)
    {
        OnClicked?.Invoke((int)eventData.button);
    }
}
