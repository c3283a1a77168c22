/*
 * Records in a static field which handle the pointer is over; leaving clears it only if it is
 * still the current one, so entering a neighbour first keeps the neighbour.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class MouseHandleAnchorProvider : MonoBehaviour, IPointerEnterHandler,IPointerExitHandler
{
    public static MouseHandleAnchorProvider currentActived;
    public TextAnchor anchor;

    public void OnPointerEnter(PointerEventData eventData)
    {
        currentActived = this;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if(this == currentActived)
        {
            currentActived = null;
        }
    }
}
