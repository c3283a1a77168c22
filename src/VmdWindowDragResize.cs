/*
 * Resizes the window by dragging: each drag event sets the size to the cursor's screen position
 * minus the window position captured at drag start, and does nothing in full screen;
 * isResizingWindow is true for the duration of the drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using TalbevikCor.Win32;

public class VmdWindowDragResize : UIBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private Vector2Int beginSize;
    private Vector2Int beginWinPos;
    internal static bool isResizingWindow { get; private set; }

    public void OnBeginDrag(PointerEventData eventData)
    {
        isResizingWindow = true;
        beginSize = VisionMovieDirector.WmdMgr.size;
        beginWinPos = VisionMovieDirector.WmdMgr.localtion;
    }

    public void OnDrag(PointerEventData eventData)
    {
        IWindowManager wmdMgr = VisionMovieDirector.WmdMgr;
        if (wmdMgr.isFullScreen)
        {
            return;
        }

        //使用windows Api获取相对屏幕左上角的像素值
        System.Drawing.Point curserPoint;
        User32.GetCursorPos(out curserPoint);

        // E.g. a window at (100,50) with the cursor at (900,650) gets a size of 800x600.
        Vector2Int vector2Int = new Vector2Int(curserPoint.X - beginWinPos.x, curserPoint.Y - beginWinPos.y);
        wmdMgr.size = vector2Int;
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        isResizingWindow = false;
    }
}
