/*
 * Splits pointer clicks into single and double clicks and forwards them to Editor, ignoring clicks
 * that end a drag.
 */
using TalbevikCor.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using Vision.MovieDirector;

public class PointerEventHandler : MonoBehaviour, IPointerClickHandler
{
    private float clickTime = 0f;
    private const float doubleClickSpacing = 0.5f;
    private Vector2 lastPressedPosition;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.dragging) return;
        // A second click within 0.5 s and at most 5 px away counts as a double click. Example:
        // clicks at (100,100) and (103,104) give 9 + 16 = 25, which is not above 25, so it is a
        // double click.
        if (Time.time - clickTime < doubleClickSpacing)
        {
            if ((eventData.position - lastPressedPosition).sqrMagnitude > 5 * 5)
                onClick(eventData);
            else onDoubleClick(eventData);
        }
        else onClick(eventData);
    }

    private void onClick(PointerEventData data)
    {
        lastPressedPosition = data.position;
        clickTime = Time.time;
        Editor.Click(data, this);
    }

    private void onDoubleClick(PointerEventData data)
    {
        // Reset so that a third quick click starts a new pair.
        clickTime = 0f;
        Editor.DoubleClick(data, this);
    }
}
