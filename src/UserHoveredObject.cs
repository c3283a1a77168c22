/*
 * Turns hover enter and exit into one serialized bool event: true on enter and false on exit.
 */
using UnityEngine;

public class UserHoveredObject : UserDetectable
{
    [SerializeField]
    [Tooltip("鼠标浮动变化事件")]
    public UnityBoolEvent OnStatesChanged = new UnityBoolEvent();
    protected virtual void Start()
    {
        OnMouseEnter.AddListener(() => OnStatesChanged.Invoke(true));
        OnMouseExit.AddListener(() => OnStatesChanged.Invoke(false));

        // Raised once at Start with false, so listeners begin in the not-hovered state.
        OnStatesChanged.Invoke(false);
    }
}
