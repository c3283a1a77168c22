/*
 * Relays Unity UI pointer and drag callbacks from the EventSystem to public UnityGraphicEvent
 * fields, passing itself and the PointerEventData to each listener. Alongside the relay it keeps
 * three flags, for dragging, pressed and hovered, that other code can poll. Each handler sets its
 * flag before firing its event, so a listener already reads the updated state. The component
 * requires a MaskableGraphic on the same object and exposes it through a lazily cached property.
 */
using Newtonsoft.Json.Bson;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
/// <summary>
/// 用以监听ui的持续拖动事件
/// 事件范围 看 本组件声明的 uity事件的调用方
/// 上层 可能是 unity3D的拖动事件  unity event system的事件
/// </summary>
[RequireComponent(typeof(MaskableGraphic))]
public class DragableGraphic : MonoBehaviour
    ,IPointerDownHandler
    ,IPointerUpHandler
    ,IBeginDragHandler
    , IDragHandler
    , IEndDragHandler
    , IPointerEnterHandler
    , IPointerExitHandler
{
    /// <summary>
    /// 事件变量1
    /// </summary>
    [HideInInspector] public UnityGraphicEvent onBeginDrag = new UnityGraphicEvent();
    /// <summary>
    /// 事件变量2
    /// </summary>
    [HideInInspector] public UnityGraphicEvent onDraging = new UnityGraphicEvent();
    /// <summary>
    /// 事件变量3
    /// </summary>
    [HideInInspector] public UnityGraphicEvent onEndDraging = new UnityGraphicEvent();
    /// <summary>
    /// 事件变量4
    /// </summary>
    [HideInInspector] public UnityGraphicEvent onPointerDown = new UnityGraphicEvent();
    /// <summary>
    /// 事件变量5
    /// </summary>
    [HideInInspector] public UnityGraphicEvent onPointerUp = new UnityGraphicEvent();
    /// <summary>
    /// 事件变量6
    /// </summary>
    [HideInInspector] public UnityGraphicEvent onPointerEnter = new UnityGraphicEvent();
    /// <summary>
    /// 事件变量7
    /// </summary>
    [HideInInspector] public UnityGraphicEvent onPointerExit = new UnityGraphicEvent();
    // 用于标记的变量
    MaskableGraphic m_graphic;

    /// <summary>
    /// 图形对象访问
    /// </summary>
    public MaskableGraphic graphic
    {
        get {
            // Unity's overloaded bool test treats a destroyed component as false, so the lookup
            // also repeats after the cached graphic was destroyed, not only when it was never
            // fetched.
            if (!m_graphic)
            {
                m_graphic = GetComponent< 
                    MaskableGraphic>(); 
            }
            return m_graphic; }
    }
    /// <summary>
    /// 是否正在拖动
    /// </summary>
    public bool isDraging { get; private set; }
    /// <summary>
    /// 是否正在被点击
    /// </summary>
    public bool isPointerDown { get;private set; }
    /// <summary>
    /// 指针签停留
    /// </summary>
    public bool pointerStay { get ; private set ; }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // The flag is true from the first drag callback until OnEndDrag resets it.
        isDraging = true;
        onBeginDrag?.Invoke(this,eventData);
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Set again on every drag step, so the flag reads true throughout the drag even if a
        // listener changed nothing.
        isDraging = true;
        onDraging?.Invoke(this,eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isDraging = false;
        onEndDraging?.Invoke(this, eventData);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Stays true until OnPointerUp, which Unity sends to the object that took the press even
        // if the pointer has since left it.
        isPointerDown = true;
        onPointerDown?.Invoke(this,eventData);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // pointerStay is true between enter and exit, independent of pressing or dragging.
        pointerStay = true;
        onPointerEnter.Invoke(this,eventData);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        pointerStay = false;
        onPointerExit.Invoke(this,eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isPointerDown = false;
        onPointerUp?.Invoke(this, eventData);
    }
}
