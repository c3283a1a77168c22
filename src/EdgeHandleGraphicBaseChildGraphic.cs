/*
 * Tracks which single child graphic the pointer is over, across all instances, through the shared
 * static currentHovered field; entering one ends the previous hover first, and leaving clears the
 * field only if this graphic is the current one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;


public class EdgeHandleGraphicBaseChildGraphic : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{

    public bool PointerOn
    {
        get { return this == currentHovered; }
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        if (currentHovered != null)
        {
            currentHovered.PointerExit();
        }
        currentHovered = this;
        currentHovered.PointerEnter();
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (PointerOn)
        {
            PointerExit();
            currentHovered = null;
        }
    }

    void PointerEnter()
    {

    }

    void PointerExit()
    {

    }


    static EdgeHandleGraphicBaseChildGraphic currentHovered;

}
