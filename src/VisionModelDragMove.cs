/*
 * Moves a target object with the pointer and commits its pose on release. Each frame the
 * destination follows a raycast under the cursor, R turns it by 90° and the wheel steps its scale,
 * and the target eases toward these values. A single handle is shared through a static instance,
 * created on demand on the deployer's object if none exists. EnableReplace starts a session on an
 * existing object. Disable ends it, runs the one-shot finished callback and clears the target, so
 * a caller must register the callback before the session ends.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
#pragma warning disable CS0618 // type or member is obsolete


[SelectionBase]
public class VisionModelDragMove : MonoBehaviour
{

    /// <summary>
    /// Wheel units per scale step; ComputeScale spends scaleTims in chunks of this size.
    /// </summary>
    private float actionClampStep = 0.5f;
    protected static VisionModelDragMove _instance;

    const float lerpSpeed = 0.45f;
    const float scaleZoomStep = 1.125f;
    [HideInInspector]
    protected float rotationY,  scroll,  scaleTims;                              // 旋转量, 滚轮值, 放大倍数
    [Obsolete("不要直接使用, 请使用接口功能, using 'target' instead", true)]
    [HideInInspector]
    protected GameObject referenceObject;                                        // 目标物体 (被改变的物体)
    [HideInInspector]
    protected Vector3 destinatePosition;                                           // 最终物体位置
    [HideInInspector]
    protected Vector3 offset;                                                      // 拖拽物体时的位置偏移量
    protected IVisionRaycastObject[] hittestTargets;
    [HideInInspector]
    protected float scale = 1;                                                     // 缩放倍数
    protected ITransformTarget target;
    public float LerpSpeed = 0.9f;
    public float ZoomSpeed = 1.2f;
    [HideInInspector]
    protected bool rightClickDestroy = true;                                       // 右键点击物体的选项
    public static Bounds Bound { get; protected set; }
    /// <summary>
    /// Ground plane through the origin, facing up, used when no static object is hit.
    /// </summary>
    protected static Plane horizon = new Plane(Vector3.up, Vector3.zero);

    private static VisionModelDragMove instance
    {
        get
        {
            if (!_instance)
            {
                createDragMoveHandleInstance();
            }
            return _instance;
        }
    }

    internal static bool Working => _instance && instance.gameObject.activeInHierarchy;
    protected bool hasTarget => target != null;

    protected virtual void Update()
    {
        HitTestReComputeDestination();
        RotateKeyRotate();
        {
            scroll = UserInputUtility.GetMouseWheel();
            if (scroll != 0 && !UserInputUtility.Ctrl)
            {
                scaleTims += scroll * ZoomSpeed;
            }
            scale = Mathf.Clamp(ComputeScale(), 0.05f, 100);
        }
        RunLerp();

        // Releasing the left button commits the pose, after this frame's easing has already run.
        if (UserInputUtility.GetUp(0))
        {
            OnClickAction();
        }
    }

    protected virtual void OnClickAction()
    {
        // The final values are written directly, without easing, before Comfirm.
        target.SetPosition(destinatePosition);
        target.SetEulerAngles(new Vector3(0, rotationY, 0));
        target.SetLocalScale(scale);
        target.Comfirm();
        Disable();
    }

    protected virtual void OnRightClickAction()
    {
        OnClickAction();
    }

    protected void RunLerp()
    {
        if (!hasTarget)
        {
            return;
        }
        // With the defaults, 0.45 × 0.9 = 0.405, so each frame covers about 40% of the remaining
        // gap and the motion depends on frame rate.
        float speed = lerpSpeed * LerpSpeed;
        // （示）物体位置/移动动画
        Vector3 posNow = target.GetPosition();
        target.SetPosition(Vector3.Lerp(posNow, destinatePosition, speed));

        #region （示例）/// 物体的比例 & 旋转发生改变
        Quaternion qu1 = Quaternion.Euler(target.GetEulerAngles());
        // The goal keeps only the Y angle, so any X or Z tilt on the target is eased out as well.
        Quaternion qu2 = Quaternion.Euler(new Vector3(0, rotationY, 0));
        Quaternion qu = Quaternion.Lerp(qu1, qu2, speed);
        target.SetEulerAngles(qu.eulerAngles);

        float s1 = target.GetScale();
        float s2 = scale;
        float s = Mathf.Lerp(s1, s2, speed);
        target.SetLocalScale(s);
        #endregion
    }

    /// <summary>
    /// 计算休整用于的缩放比例
    /// </summary>
    /// <returns></returns>
    protected float ComputeScale()
    {
        // Positive scaleTims shrinks the object and negative enlarges it, one factor of 1.125 per
        // 0.5 units. For example, scaleTims 1.3 with scale 1 loops twice, leaving 0.3 and scale
        // 1/1.125² ≈ 0.79. The remainder carries over to the next frame.
        while (scaleTims > actionClampStep)
        {
            scaleTims -= actionClampStep;
            scale /= scaleZoomStep;
        }
        while (scaleTims < -actionClampStep)
        {
            scaleTims += actionClampStep;
            scale *= scaleZoomStep;
        }
        return scale;
    }

    protected void HitTestReComputeDestination()
    {
        if (VAEditor.PointerInViewRect)
        {

            Ray ray = UserInputUtility.mainCameraToScreenPointRay;
            // The first entry of the hit list sets the destination, and offset is added in both
            // branches. If neither a static object nor the ground plane is hit, the previous
            // destination is kept.
            if (VisionRaycastHelper.HittestStaticObjects(ray, hittestTargets, out var info))
            {
                var point = info[0];
                destinatePosition = point.point + offset;
            }
            else if (horizon.Raycast(ray, out float enter))
            {
                Vector3 point = ray.GetPoint(enter);
                destinatePosition = point + offset;
            }
        }
    }

    protected void RotateKeyRotate()
    {
        if (UserInputUtility.GetDown(KeyCode.R))
        { // 按下R键, 每次物体旋转90°

            // Wraps so the angle stays among 0, 90, 180 and 270; 270 becomes 0.
            rotationY += 90; rotationY %= 360;
        }
    }

    private static void createDragMoveHandleInstance()
    {
        // Requires a VisionModelDeployer in the scene; the handle is added to the deployer's own
        // object.
        _instance = UnityEngine.Object.FindObjectOfType<VisionModelDeployer>().gameObject.AddComponent<VisionModelDragMove>();
    }

    internal static void SignFinishedCallback(Action callback)
    {
        // Replaces any earlier callback. It runs once, at the next Disable.
        instance.onDisableCallback = callback;
    }

    internal static void EnableReplace(ITransformTarget target)
    {
        instance.hittestTargets = VisionRaycastHelper.ComputeAllStaticColliders();
        instance.destinatePosition = target.GetPosition();
        instance.scale = target.GetScale();
        instance.scaleTims = 0.0f;
        instance.rotationY = target.GetEulerAngles().y;
        // 计算目标物体的包围框
        instance.gameObject.SetActive(true);
        // The target must be set before ReComputeBounds, which reads it through the instance.
        instance.target = target;
        ReComputeBounds();
        var center = Bound.center;
        instance.offset = new Vector3(0, 0.01f, 0);
        // In this mode a right click keeps the object instead of cancelling it.
        instance.rightClickDestroy = false;
        CursorGraphic.instance.SetActive("placetipsave");
    }

    private Action onDisableCallback;
    protected virtual void BeforeDisableCalled()
    {
        try
        {
            // The callback is cleared only when it returns normally. If it throws, only the
            // message is logged and the callback stays registered for the next Disable.
            onDisableCallback?.Invoke();
            onDisableCallback = null;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }
    }

    internal virtual void Disable(string detips = "placetipsave")
    {
        BeforeDisableCalled();
        gameObject.SetActive(false);
        target = null;
        CursorGraphic.instance.SetDeActive(detips);
    }

    private static void ReComputeBounds()
    {
        // Bound is static, so it holds the last value computed by either this class or the
        // deployer.
        Bound = instance.target.ReComputeBounds();
    }

}
