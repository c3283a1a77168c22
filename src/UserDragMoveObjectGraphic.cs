/*
 * Drags a target RectTransform when the left mouse button is pressed while this object is hovered,
 * using UserDetectable hover state and Unity's Input directly. The drag follows the pointer delta
 * each frame while the button is held. This variant raises no drag events and exposes the active
 * dragger through its own static current field.
 */
using UnityEngine;

public class UserDragMoveObjectGraphic : UserDetectable
{
    [Header("注:仅在画布渲染情况使用")]
    [SerializeField]
    RectTransform target;
    /// <summary>
    /// Also requires the current instance to be active and enabled, so a disabled dragger does not
    /// report a drag.
    /// </summary>
    public static bool IsDraging => current && current.isActiveAndEnabled && current.isDraging;
    internal static UserDragMoveObjectGraphic current { get; set; }
    public bool isDraging
    {
        get; protected set;
    }
    Vector3 oldp;
    bool downinarea;

    void Start()
    {
        if (target == null)
            target = TalbevikCor.Unity.Common.MonoHelper.GetRect(transform.parent);
    }

    protected virtual void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            // MouseOn is true only for the object currently hovered under UserDetectable, so a
            // press elsewhere disarms the drag.
            if (MouseOn)
            {
                oldp = UserInputUtility.MousePosition;
                downinarea = true;
            }
            else
            {
                downinarea = false;
            }
        }
        if (Input.GetMouseButton(0) && downinarea)
        {
            current = this;
            // Same delta rule as the pointer drag: the target moves by the change in pointer
            // position since the last frame.
            target.transform.position += -oldp + UserInputUtility.MousePosition;
            oldp = UserInputUtility.MousePosition;
            isDraging = true;
        }
        else
        {
            // Only the owning instance clears current, so other instances' idle frames leave it
            // unchanged.
            if (this == current)
            {
                current = null;
            }
            isDraging = false;
        }
    }
}
