/*
 * Drives Camera.main toward a hidden proxy transform that mouse input moves; each Handle call
 * first eases the camera toward the proxy, then processes input. On a button press or the first
 * wheel tick after a pause, it records an anchor: the press position, a camera snapshot and a
 * pivot point, and it re-syncs the proxy to the camera. One of five modes then moves the proxy
 * relative to that anchor: Alt+left drag zooms toward the pivot, Alt+right drag orbits the pivot,
 * left drag pans, right drag looks around, and the wheel zooms. The Obsolete attribute with error
 * set to true makes any reference to the class a compile error.
 */
using System;
using UnityEngine;

[Obsolete("大杂烩 Class, 不在使用", true)]
public class ViewCtrl_TMBase : IViewContoller
{
    /// <summary>
    /// Seconds after the last wheel tick during which scrolling still counts as ongoing; a tick at
    /// t = 10.0 keeps it true until t = 10.35.
    /// </summary>
    private const float mouseWheelStopThreathold = 0.35f;

    private Transform vctmb;

    private GameObject selectionFocused;

    private bool pointerDowninArea = false;

    /// <summary>
    /// rotate speed.
    /// </summary>
    private float rotateSpeed = 25;

    float DragSpeed = 0.01f;

    /// <summary>
    /// transition speed.
    /// </summary>
    private float transitionSpeed = 15;

    private static int lastUpdateSelectionCount;

    /// <summary>
    /// velocty off on agle
    /// </summary>
    private float rotationSpeed = 0.15f;

    /// <summary>
    /// Rotate around object's velocity
    /// </summary>
    private float speed = 235;

    private bool lockAngleZ = true;

    private bool lockTarget;

    /// <summary>
    /// if true , the editor camer is rotate around editor axis scene's axis.
    /// </summary>
    private bool MouseHoverEditorAixs = false;

    private Vector2 downposition;
    private TransformSnapshot snapshot;

    private Vector3 destinatePosition;

    private Vector3 dPosition;

    private float dMouseWheel;

    /// <summary>
    /// Starting at -100 makes the scrolling check false at startup, because -100 + 0.35 is below
    /// any Time.time.
    /// </summary>
    private float m_MouseWheelReleaseTiming = -100;

    public int Weight => 0;

    /// <summary>
    /// The Can* checks split on Alt and button, and the drag modes also require the press to have
    /// begun inside the scene rect; Handle tests them in a fixed order, so when both buttons are
    /// held, the Alt modes or pan win over look-around.
    /// </summary>
    private bool CanMouseScrollZoomInOut()
    {
        return !UserInputUtility.Alt && m_IsMouseWheelScrolling;
    }

    private bool CanDragLookArround()
    {
        return !UserInputUtility.Alt && UserInputUtility.Get(1) && pointerDowninArea;
    }

    private bool CanDragTranslate()
    {
        return !UserInputUtility.Alt && UserInputUtility.Get(0) && pointerDowninArea;
    }

    private bool CanDragRotateAround()
    {
        return UserInputUtility.Alt && UserInputUtility.Get(1) && pointerDowninArea;
    }

    private bool CanDragZoomInOut()
    {
        return UserInputUtility.Get(0) && pointerDowninArea && UserInputUtility.Alt;
    }

    private bool m_IsMouseWheelScrolling =>
        m_MouseWheelReleaseTiming + mouseWheelStopThreathold > Time.time;

    public ViewCtrl_TMBase()
    {
        // Creates a scene GameObject as the proxy; the camera follows it through RunCameraLerp
        // rather than being set directly.
        vctmb = new GameObject("[vctmb]").transform;
        alignPosition();
    }

    private void alignPosition()
    {
        vctmb.transform.position = Camera.main.transform.position;
        vctmb.transform.rotation = Camera.main.transform.rotation;
    }

    public void UpdateDestinate(Transform transform)
    {
        alignPosition();
    }

    /// <summary>
    /// Returns true for an anchor event: the first wheel tick after at least 0.35 s of quiet, or
    /// any left or right press; further ticks only refresh the timer. A press outside the rect or
    /// over the editor axis still re-anchors but leaves the drag modes disabled, and a release
    /// clears the in-area flag.
    /// </summary>
    private bool ShouldRecordHandlePoint()
    {
        if (UserInputUtility.GetMouseWheel() != 0)
        {
            if (!m_IsMouseWheelScrolling)
            {
                m_MouseWheelReleaseTiming = Time.time;
                return true;
            }

            m_MouseWheelReleaseTiming = Time.time;
        }

        if (UserInputUtility.GetDown(0) || UserInputUtility.GetDown(1))
        {
            if (pointerInRect() && !MouseHoverEditorAixs)
            {
                pointerDowninArea = true;
            }

            return true;
        }

        if (UserInputUtility.GetUp(0) || UserInputUtility.GetUp(1))
        {
            pointerDowninArea = false;
        }

        return false;
    }

    /// <summary>
    /// PC 版本核心视角处理， 
    /// </summary>
    public bool Handle(Transform cam, ref Vector3 viewCenter)
    {
        // Easing runs before the click-selection early return, so the camera keeps moving even on
        // frames spent on selection.
        RunCameraLerp(Camera.main);
        if (CanRunClickSelection())
        {
            return ClickDetective();
        }

        if (!cam)
        {
            Debug.LogWarning("Camera is null");
        }

        TestPointerOnRTAxis();
        var target = vctmb;
        if (ShouldRecordHandlePoint())
        {
            downposition = UserInputUtility.MousePositionv2;
            snapshot = new TransformSnapshot(cam.transform);
            // Unless lockTarget is set, the pivot is picked again: either the focused selection if
            // it is on screen, or the ground hit under the scene-rect centre. A pivot more than
            // 1000 units away is replaced by the centre of the scene bounds when those can be
            // computed.
            if (!lockTarget)
            {
                destinatePosition = GetHitPosition(cam);
                if ((cam.transform.position - destinatePosition).magnitude > 1000)
                {
                    Debug.Log("Resum world bounce center...");
                    if (VAEditor.TrySumSceneBounce(out var minBounce, out var maxBounce))
                    {
                        destinatePosition = (minBounce + maxBounce) / 2;
                    }
                }
            }

            // Camera-to-pivot vector; the zoom modes move the proxy by multiples of it, so a
            // factor of 1 would put the camera on the pivot.
            dPosition = destinatePosition - snapshot.position;
            // Re-syncs the proxy to the camera's real pose so a new gesture starts from where the
            // camera is, not from an unfinished lerp target.
            alignPosition();
            dMouseWheel = 0;
        }

        // With no button held, the press position follows the pointer, so drag offsets are always
        // measured from the actual press.
        if (!(UserInputUtility.Get(0) || UserInputUtility.Get(1)))
        {
            downposition = UserInputUtility.MousePositionv2;
        }

        lockTarget = false;

        if (CanDragZoomInOut()) //alt + 左键
        {
            Vector2 offset;
            offset = UserInputUtility.MousePositionv2 - downposition;
            // Zoom in or out scene camera.
            var distance = offset.magnitude / Screen.width / 1.35f * 0.8f;
            distance = Mathf.Clamp(distance, 0, 0.8f);
            var velocety = Math.Abs(offset.x) > Math.Abs(offset.y)
                ? offset.x > 0 ? 1 : -1
                : offset.y > 0 ? 1 : -1;
            target.position = snapshot.position + (velocety * distance) * dPosition;
        }
        else if (CanDragRotateAround())
        {
            // The orbit uses the legacy per-frame mouse axes, so it accumulates each frame: Mouse
            // Y turns about the camera's right axis and Mouse X about world up at twice the rate;
            // roll is then zeroed and the proxy copies the camera so the lerp does not pull it
            // back.
            cam.transform.RotateAround(destinatePosition, cam.transform.right, -Input.GetAxis("Mouse Y") * speed * Time.deltaTime);
            cam.transform.RotateAround(destinatePosition, Vector3.up, Input.GetAxis("Mouse X") * speed * 2 * Time.deltaTime);
            var ea = cam.transform.eulerAngles;
            ea.z = 0;
            cam.transform.eulerAngles = ea;
            target.position = cam.transform.position;
            target.rotation = cam.transform.rotation;

        }
        else if (CanDragTranslate()) //左键 平移
        {
            var pointerTrans = UserInputUtility.MousePositionv2 - downposition;
            // Panning moves the proxy opposite to the drag, scaled by the square root of the
            // snapshot height: at height 100 a 100 px drag moves 100 × 0.01 × 10 = 10 units, and
            // at height 0 panning does nothing.
            target.position = snapshot.position - (snapshot.up * pointerTrans.y + snapshot.right * pointerTrans.x) * DragSpeed * Mathf.Sqrt(Mathf.Abs(snapshot.position.y));
        }
        else if (CanDragLookArround())
        {
            var pointerTrans = UserInputUtility.MousePositionv2 - downposition;
            // The look angles are absolute from the snapshot: dragging 100 px right adds 15° of
            // yaw, and dragging up lowers the x angle, which tilts the view upward.
            var angle = snapshot.eulerAngles + (Vector3.up * pointerTrans.x - Vector3.right * pointerTrans.y) * rotationSpeed;
            if (lockAngleZ)
            {
                angle.z = 0;
            }

            target.eulerAngles = angle;
        }
        else if (CanMouseScrollZoomInOut())
        {
            // Wheel input accumulates from the anchor, so a running total of 0.5 places the proxy
            // halfway to the pivot and a negative total backs away from it.
            dMouseWheel += UserInputUtility.GetMouseWheel();
            target.position = snapshot.position + dMouseWheel * dPosition;
        }
        return false;
    }

    private bool CanRunClickSelection()
    {
        // Click selection is allowed only when the stored frame stamp differs from the current
        // frame.
        return UserInputUtility.Click && lastUpdateSelectionCount != Time.frameCount;
    }

    private void TestPointerOnRTAxis()
    {
    }

    private bool ClickDetective()
    {
        return false;
    }

    /// <summary>
    /// 检测鼠标是否在编辑器中
    /// </summary>
    /// <returns></returns>
    private bool pointerInRect()
    {
        var down = SceneMainRectToCamera.PointerInScreenRect;
        return down;
    }

    private Vector3 GetHitPosition(Transform cam)
    {
        if (selectionFocused)
        {
            var posi = Camera.main.WorldToScreenPoint(selectionFocused.transform.position);
            // The focused object is used as the pivot only when it projects in front of the camera
            // and strictly inside the screen.
            if (posi.z > 0 && posi.x > 0 && posi.y > 0 && posi.x < Screen.width && posi.y < Screen.height)
            {
                return selectionFocused.transform.position;
            }
        }

        var ground = new Plane(Vector3.up, Vector3.zero);
        var midPosition = new Vector2(Screen.width / 2, Screen.height / 2);
        var vctmrect = UnityEngine.Object.FindObjectOfType<SceneMainRectToCamera>();
        if (vctmrect)
        {
            // padding告诉我们屏幕中用于Scene设计的实际大小. padding.lefttop 到 padding.rightbottom . 现在计算这个范围中间的位置
            var psize = new Vector2(Screen.width - vctmrect.Padding.left - vctmrect.Padding.right, Screen.height - vctmrect.Padding.top - vctmrect.Padding.bottom);
            psize /= 2;
            midPosition = new Vector2(vctmrect.Padding.left + psize.x, vctmrect.Padding.bottom + psize.y);
        }

        var ra = Camera.main.ScreenPointToRay(midPosition);
        float dis;
        // A ray parallel to or pointing away from the y = 0 plane misses, and the world origin is
        // used as the pivot.
        if (ground.Raycast(ra, out dis))
        {
            var hitpoint = ra.GetPoint(dis);
            return hitpoint;
        }
        else
        {
            return Vector3.zero;
        }
    }

    private void RunCameraLerp(Camera cam)
    {
        // The lerp factor is rate × deltaTime: at 60 fps the camera covers 15/60 = 25% of the
        // remaining distance per frame, and when frames are slow the factor passes 1 and Lerp
        // clamps it, so the camera snaps to the proxy.
        cam.transform.position = Vector3.Lerp(cam.transform.position, vctmb.position, transitionSpeed * Time.deltaTime);
        cam.transform.rotation = Quaternion.Lerp(cam.transform.rotation, vctmb.rotation, rotateSpeed * Time.deltaTime);
    }

    public bool InCtrl()
    {
        if (Player.isPlaying) { return false; }
        // The controller claims input only when the player is not playing, the pointer is in the
        // rect or a drag started there, and no popup is in front.
        return (pointerInRect() || pointerDowninArea) && topMostPopupAllow();
    }

    private bool topMostPopupAllow()
    {
        return VAEditor.Editor.GetFrontPopups() == null;
    }
}
