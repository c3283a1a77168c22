/*
 * Makes a UI element draggable: pointer down records its anchored position and stops it catching
 * raycasts, drag moves it by the pointer's travel, and pointer up restores raycasts and asks the
 * parent AutoLayoutContentGroup's last entered container to Join it.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

public class ContentUGUI : UIBehaviour,IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    /// <summary>
    /// The element currently being dragged, shared by all instances; set on each OnDrag and cleared
    /// on pointer up.
    /// </summary>
    private static ContentUGUI single;
    public static bool IsDraging => single != null;
    protected bool isDraging => single && single == this;

    [Serializable]
    protected struct DragMoveSetting
    {
        public bool LookX, LookY;
    }

    [SerializeField] protected DragMoveSetting lockOption;

    Vector2 __MovableItem_downposition = new Vector2();
    private RectTransform m_Rect;
    public RectTransform Rect
    {
        get
        {
            if (!m_Rect)
            {
                m_Rect = transform as RectTransform;
            }
            return m_Rect;
        }
    }

    protected override void Start()
    {
        m_Rect = transform as RectTransform;
    }

    public virtual void OnDrag(PointerEventData eventData)
    {
       

        single = this;
        // Offset is the pointer's travel since press: down position (100,50), pressed at
        // (400,300), now at (430,290) gives (130,40); LookX would keep x at 100.
        var expp = __MovableItem_downposition + (eventData.position - eventData.pressPosition);
        if (lockOption.LookX)
        {
            expp.x = __MovableItem_downposition.x;
        }
        if (lockOption.LookY)
        {
            expp.y = __MovableItem_downposition.y;
        }
        Rect.anchoredPosition = expp;
    }


    public virtual void OnPointerDown(PointerEventData eventData)
    {
        __MovableItem_downposition = Rect.anchoredPosition;
        // With raycasts off, pointer events reach the container under the element, so its enter
        // and exit fire during the drag.
        GetComponent<UnityEngine.UI.MaskableGraphic>().raycastTarget = false;
        OnPointerHold();
    }

    public virtual void OnPointerUp(PointerEventData eventData)
    {
        GetComponent<UnityEngine.UI.MaskableGraphic>().raycastTarget = true;
        if (single == this)
        {
            single = null;
        }
        OnPointerRelease();
    }

    protected virtual void OnPointerHold()
    {
        transform.SetAsLastSibling();
        GetComponentInParent<ContainerUGUI>()?.HierarchyTopMost();
    }



    protected virtual void OnPointerRelease()
    {
        GetComponentInParent<AutoLayoutContentGroup>()?.GetLastActive()?.Join(this);
    }
}
