/*
 * Lets the user drag a target RectTransform by pressing inside this UserRect and moving the
 * pointer. A press inside the area arms the drag and raises OnBegainDrag. While the button stays
 * held, the target moves by the pointer delta each frame and OnDraging fires. When the button is
 * released, OnDragFinished fires once on the instance that was dragging. A static current field
 * exposes the active dragger to other code.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;

[System.Serializable]
public class UserDragMoveEvent : UnityEngine.Events.UnityEvent<UserDragMoveObject>
{

}

public class UserDragMoveObject : UserRect
{
    [Header("注:仅在画布渲染情况使用")]
    [SerializeField]
    RectTransform target;
    /// <summary>
    /// True only while the current dragger exists, is active and is still dragging.
    /// </summary>
    public static bool IsDraging => current && current.IsActive() && current.isDraging;
    public bool isDraging
    {
        get; protected set;
    }
    internal static UserDragMoveObject current { get; set; }

    /// <summary>
    /// The pointer position from the previous frame, used to compute the movement delta.
    /// </summary>
    Vector3 oldp;

    public UserDragMoveEvent OnBegainDrag = new UserDragMoveEvent();
    public UserDragMoveEvent OnDraging = new UserDragMoveEvent();
    public UserDragMoveEvent OnDragFinished = new UserDragMoveEvent();
    /// <summary>
    /// Set only when the press started inside the area, so dragging into the area while already
    /// pressed does not start a drag.
    /// </summary>
    protected bool downinarea;

    protected override void Start()
    {
        // Without an assigned target, the parent's RectTransform is moved.
        if (target == null)
            target = MonoHelper.GetRect(transform.parent);
    }
    protected virtual void OverrideTarget(RectTransform re)
    {
        target = re;
    }
    protected virtual void Update()
    {
        if (UserInputUtility.GetDown(0))
        {
            if (MouseOn)
            {
                oldp = UserInputUtility.MousePosition;
                downinarea = true;
                OnBegainDrag.Invoke(this);
            }
            else
            {
                downinarea = false;
            }
        }
        if (UserInputUtility.Get(0) && downinarea)
        {
            current = this;
            OnDraging.Invoke(current);
            // Moves by the delta in pointer position. For example, oldp (100,200) and pointer
            // (110,195) shift the target by (10,-5).
            target.transform.position += -oldp + UserInputUtility.MousePosition;
            oldp = UserInputUtility.MousePosition;
            isDraging = true;
        }
        else
        {
            // Only the instance that was dragging raises OnDragFinished and clears current, so the
            // event fires once per drag.
            if (this == current)
            {
                OnDragFinished.Invoke(current);
                current = null;
            }
            isDraging = false;
        }
    }
}
