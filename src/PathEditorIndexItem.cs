/*
 * A pooled UI label that shows the path index of a bound navigation point agent and places itself
 * on screen just above that agent. bind must be called before Refresh. Prepare and Recycle only
 * switch the GameObject on and off for the pool.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.EventSystems;
using Vision.MovieDirector.Role.AI;
using UnityEngine.Events;
public class PathEditorIndexItem: RectMonoBehaviour, IRecyclable
{
    public w2sRoleNavPointAgent ActiveItem { get; private set; }
    [SerializeField] private UnityEngine.UI.Text indexLabel;
    public void Prepare()
    {
        this.gameObject.SetActive(true);
    }

    public void Recycle()
    {
        this.gameObject.SetActive(false);
    }

    internal void bind(w2sRoleNavPointAgent item)
    {
        this.ActiveItem = item;
    }

    internal void Refresh()
    {
        indexLabel.text = PathEditorIndexGUI.GetIndexOf(ActiveItem).ToString();
        // The label sits one world unit above the agent's position.
        Vector3 worldPos = ActiveItem.transform.position + Vector3.up;
        Vector3 screenPos = Camera.main.WorldToScreenPoint(worldPos);
        Vector2 relativePosition = SingleInstance2DCameraFlagIndexDrawer.FlagBinder.GetRelativePosition(screenPos);
        this.Rect.anchoredPosition = relativePosition;
        // A z of 0.01 or less means the point is at or behind the camera. Such a point would still
        // get screen coordinates, so the label is hidden in that case and also when it falls
        // outside the frame.
        bool bActive = screenPos.z > 0.01f && !SingleInstance2DCameraFlagIndexDrawer.FlagBinder.objectOutsideFrame(relativePosition);
        this.gameObject.SetActive(bActive);
    }
}
