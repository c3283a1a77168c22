/*
 * A pooled screen-space label pinned one unit above a world position and repositioned every frame.
 * The target comes either straight from SetTargetPosition or from a bound Transform through bind
 * and Refresh. Refresh copies the position only once, so later movement of that Transform is not
 * followed until Refresh runs again. Visibility is switched on the child Graphic components rather
 * than the GameObject, so Update keeps running while the label is hidden.
 */
using System;
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using Vision.MovieDirector.Role.AI;
using UnityEngine.Events;
using UnityEngine.UI;
public class PathFlagIndex : RectMonoBehaviour, IRecyclable
{

    Transform ActiveItem;
    #region Index PathPoint 
    [SerializeField] private Text label;
    Vector3 targetPosition;
    Graphic[] graphics = null;

    protected override void Start()
    {
        // If no label is assigned in the inspector, the first child Text is used.
        if (!label)
        {
            label = GetComponentInChildren<UnityEngine.UI.Text>();
        }
    }

    private void Update()
    {
        updateGuiPos();
    }

    internal void SetText(string detail)
    {
        // The GameObject is also renamed to the text, for example "3".
        name = label.text = detail;
    }

    public void Prepare()
    {
        gameObject.SetActive(true);
    }

    public void Recycle()
    {
        gameObject.SetActive(false);
    }

    internal void bind(Transform item)
    {
        this.ActiveItem = item;
        Refresh();
    }

    internal void SetTargetPosition(Vector3 position)
    {
        targetPosition = position;
        updateGuiPos();
    }

    private void updateGuiPos()
    {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(targetPosition + Vector3.up);
        Vector2 relativePosition = SingleInstance2DCameraFlagIndexDrawer.FlagBinder.GetRelativePosition(screenPos);
        this.Rect.anchoredPosition = relativePosition;
        // The label is shown only when the point is in front of the camera (z above 0.01) and
        // inside the frame.
        bool bActive = screenPos.z > 0.01f && !SingleInstance2DCameraFlagIndexDrawer.FlagBinder.objectOutsideFrame(relativePosition);
        SetGraphicsActive(bActive);
    }

    private void SetGraphicsActive(bool val)
    {
        // The Graphic list is collected once, on first use. It is collected again only if that
        // first result was empty.
        if (graphics == null || graphics.Length == 0)
        {
            graphics = GetComponentsInChildren<UnityEngine.UI.Graphic>();
        }
        foreach (var graphic in graphics)
        {
            graphic.enabled = val;
        }
    }
    #endregion




    internal void Refresh()
    {
        // This is a one-time copy of the bound Transform's position; Update then tracks this
        // stored point, not the Transform.
        targetPosition = ActiveItem.transform.position;
        updateGuiPos();
    }
}
