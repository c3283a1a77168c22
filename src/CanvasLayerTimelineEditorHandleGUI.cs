/*
 * A child graphic of a timeline bar. It receives EventSystems pointer and drag callbacks and
 * forwards each one, together with itself, to the parent handle, which decides the highlighting
 * and the drag output. pointerTag marks which part of the bar this element is and defaults to
 * Body. SetVisible only changes the Graphic's alpha, to 0.8 when shown and 0.1 when not, so the
 * element stays on screen.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CanvasLayerTimelineEditorHandleGUI : RectMonoBehaviour,
    IPointerEnterHandler,
    IPointerExitHandler,
    IPointerDownHandler,
    IPointerUpHandler,
    IPointerClickHandler,
    IBeginDragHandler,
    IDragHandler,
    IEndDragHandler
{
    #region DAE
    [SerializeField] CanvasLayerTimelineEditorHandle parent;
    Graphic m_Graphic;
    /// <summary>
    /// The Graphic on this object is looked up on first use and cached; it is looked up again if
    /// the cached reference becomes null or destroyed.
    /// </summary>
    Graphic graphic
    {
        get
        {
            if(!m_Graphic)
            {
                m_Graphic = GetComponent<Graphic>();
            }
            return m_Graphic;
        }
    }
    public void OnBeginDrag(PointerEventData eventData)
    {
        parent.OnBeginDrag(this,eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        parent.OnDrag(this,eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        parent.OnEndDrag(this,eventData);

    }

    public void OnPointerClick(PointerEventData eventData)
    {
        parent.OnPointerClick(this,eventData);

    }

    public void OnPointerDown(PointerEventData eventData)
    {
        parent.OnPointerDown(this,eventData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        parent.OnPointerEnter(this,eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        parent.OnPointerExit(this,eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        parent.OnPointerUp(this,eventData);
    }

    public TimelineGraphicTag pointerTag = TimelineGraphicTag.Body;
    #endregion
    public void SetVisible(bool visible=true)
    {
        // The colour is copied, its alpha changed and then written back, because Color is a struct
        // and graphic.color cannot be changed in place.
        var cc = graphic.color;
        if (visible)
        {
            cc.a = 0.8f;
        }
        else
        { 
            cc.a = 0.1f;
        }
        graphic.color = cc;
    }
}
