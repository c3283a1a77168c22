/*
 * UnityEvent carrying the source DragableGraphic and its pointer data.
 */
using UnityEngine;

public class UnityGraphicEvent :
    UnityEngine.Events.UnityEvent<DragableGraphic, UnityEngine.EventSystems.PointerEventData> { }
