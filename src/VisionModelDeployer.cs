/*
 * A placement tool for a freshly imported object. Enable points the shared deployer at a target;
 * each frame the inherited drag logic then tracks the pointer, a left click places and confirms,
 * and a right click ends the session. Start must run first, since it registers the static deployer
 * that Enable and Working use, and it creates a separate inactive drag-move handle for the base
 * class.
 */
using UnityEngine;

public class VisionModelDeployer : VisionModelDragMove
{
    private static VisionModelDeployer instanceDeployer;
    internal static Vector3 weight;
    /// <summary>
    /// Reports on the deployer's own object, not on the separate drag handle that the base class
    /// tracks.
    /// </summary>
    public static bool Working => instanceDeployer && instanceDeployer.gameObject.activeInHierarchy;
    protected IDeployTarget deployTarget => target as IDeployTarget;

    private bool isScroll;
    public bool lockBoundsXZ = true;
    [SerializeField]
    AnimationCurve scaleCurve = new AnimationCurve()
    {
        keys = new Keyframe[] {
            new Keyframe() { time = -500, value = 0.05f  },
            new Keyframe() { time = 0, value =  1},
            new Keyframe() { time = 500, value = 499}
        }
    };

    private void Start()
    {
        instanceDeployer = this;
        // Starts hidden; Enable shows it when a target is handed over.
        gameObject.SetActive(false);
        // 实例化一个DragHandle组件, 用于拖动模型物体
        var instanceDrag = new GameObject();
        instanceDrag.transform.SetParent(transform.parent);
        instanceDrag.name = "[ VisionModelDragMove ]";
        instanceDrag.gameObject.SetActive(false);
        _instance = instanceDrag.AddComponent<VisionModelDragMove>();
    }

    private void OnDestroy()
    {
        instanceDeployer = null;
    }

    protected override void Update()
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

        // A click or right click ends the session, so easing runs only on frames with neither. A
        // click snaps the target straight to its final position, rotation and scale.
        if (UserInputUtility.Click)
        {
            OnClickAction();
        }
        else if (UserInputUtility.RightClick)
        {
            OnRightClickAction();
        }
        else
        {
            RunLerp();
        }
    }

    protected override void OnRightClickAction()
    {
        if (rightClickDestroy)
        {
            // Cancel goes through the IDeployTarget view of the target. Enable sets
            // rightClickDestroy to true, while EnableReplace sets it to false.
            deployTarget.Cancel();
        }
        Disable("placetip");
    }

    internal override void Disable(string detips = "placetip")
    {
        base.Disable(detips);
    }

    internal static void Enable(IDeployTarget target)
    {
        instanceDeployer.hittestTargets = VisionRaycastHelper.ComputeAllStaticColliders();
        instanceDeployer.target = target;
        instanceDeployer.ReComputeTransformData();
        // Rotation and scale start from the target's current values with no pending wheel steps,
        // so the first frames neither turn nor resize it.
        instanceDeployer.scaleTims = 0.0f;

        instanceDeployer.gameObject.SetActive(true);
        // Runs after the target is set and the object is activated, since the bounds are read from
        // the target.
        instanceDeployer.ReComputeBounds();
        var center = Bound.center;
        	instanceDeployer.offset = new Vector3(0, 0.01f, 0);
        instanceDeployer.rightClickDestroy = true;
        CursorGraphic.instance.SetActive("placetip");

    }

    private void ReComputeTransformData()
    {
        scale = target.GetScale();
        rotationY = target.GetEulerAngles().y;
    }

    private void ReComputeBounds()
    {
        Bound = target.ReComputeBounds();
    }

    /// <summary>
    /// Casts only against the ground plane y = 0. A hit farther than maxDistance is pulled in:
    /// enter 35 with the default 20 places the point 20 units along the ray. On a miss the result
    /// is false, but info is still filled from the returned enter.
    /// </summary>
    internal static bool HitTestGround(Ray ray, out RaycastHit info, float maxDistance = 20)
    {
        bool result = horizon.Raycast(ray, out float enter);
        if (result && enter > maxDistance)
        {
            enter = maxDistance;
        }
        info = new RaycastHit() { point = ray.GetPoint(enter), normal = Vector3.up };
        return result;
    }

    internal static Vector3 ComputeViewCenterPosition()
    {
        var Main = Camera.main;
        var start = Main.transform.position;
        var forward = Main.transform.forward;
        var ray = new Ray(start, forward);
        var hitpoint = Vector3.zero;
        // Takes the first collider straight ahead of the main camera; if there is none, it falls
        // back to a point 5 units ahead.
        if (Physics.Raycast(ray, out var hitInfo)) {
         hitpoint = hitInfo.point;
        } else {
         hitpoint = ray.GetPoint(5f);
        }
        return hitpoint;
    }
}
