/*
 * Drag handler for a window-move area: it flags isMovingWindow during the drag, moves the window
 * on each drag event unless it is full screen, and readjusts the resolution scale when the drag
 * ends.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class VmdWindowDragMove : UIBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    internal static bool isMovingWindow { get; private set; }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isMovingWindow = true;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (VisionMovieDirector.WmdMgr.isFullScreen)
        {
            return;
        }

        VisionMovieDirector.WmdMgr.DragMove();
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isMovingWindow = false;
        Global.Program.AdaptResolutionScale();
    }
}
