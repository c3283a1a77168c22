/*
 * A drag handle that reports drags as events. Beginning a drag fires OnBegainDragGraphic, and each
 * drag step fires OnApplyDragDetails with the horizontal screen distance from the original press
 * point, not from the previous step. The graphic turns green while pressed and gets its prior
 * color back on release.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class TimeRangeProviderHandle : RectMonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler {
    public UnityEvent OnBegainDragGraphic = new UnityEvent( );
    public UnityFloatEvent OnApplyDragDetails = new UnityFloatEvent( );

    Vector2 anchorPosition;
    Graphic m_graphic;
    public Graphic Graphic {
        get {
            // Looked up once on first access and then cached.
            if ( !m_graphic )m_graphic = GetComponent<Graphic>( );
            return m_graphic;
        }
    }
    public void OnBeginDrag( PointerEventData eventData ) {
        OnBegainDragGraphic.Invoke( );
    }
    public void OnDrag( PointerEventData eventData ) {
        var currentPosition = eventData.position;
        // Measured from the press point, so listeners apply it to values saved when the drag
        // began.
        Vector2 dir = currentPosition - eventData.pressPosition;

        OnApplyDragDetails.Invoke( dir.x );
    }
    public void OnEndDrag( PointerEventData eventData ) {

    }

    Color baseColor;
    public void OnPointerDown( PointerEventData eventData ) {
        // The current color is saved so release can restore it.
        baseColor = Graphic.color;
        Graphic.color = Color.green;
    }

    public void OnPointerUp( PointerEventData eventData ) {
        Graphic.color = baseColor;
    }
}
