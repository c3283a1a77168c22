/*
 * Serves as the base drop target for dragged ContentUGUI: pointer enter and exit go to the
 * assigned group, which calls Enter and Exit to tint the attached MaskableGraphic grey and back
 * over 0.3 seconds, and Join reparents a dropped item.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ContainerUGUI : MonoBehaviour , IPointerEnterHandler, IPointerExitHandler
{
    [SerializeField] AutoLayoutContentGroup Group;
    internal virtual void Enter()
    {
        // Needs a MaskableGraphic on the same object; GetComponent returns null otherwise and this
        // call throws.
        GetComponent<UnityEngine.UI.MaskableGraphic>().CrossFadeColor(Color.gray, 0.3f, true, true);
    }

    internal virtual void Exit()
    {
        GetComponent<UnityEngine.UI.MaskableGraphic>().CrossFadeColor(Color.white, 0.3f, true, true);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        Group?.MarkContainerEnter(this);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        Group?.MarkContainerExit(this);
    }

    internal virtual void Join(ContentUGUI contentUGUI)
    {
        
        var parentRect = transform.GetComponentInChildren<RectTransform>();
        var item = contentUGUI.Rect;
        item.transform.SetParent(this.transform);
        // Only y is reset, so the item keeps its anchored x within its new parent.
        var pos = item.anchoredPosition;
        pos.y = 0;
        item.anchoredPosition = pos;
        HierarchyTopMost();
    }

    internal void HierarchyTopMost()
    {

        this.transform.SetAsLastSibling();
        
    }
}
