/*
 * Drives the editor camera through a hidden "[vctmb]" transform that holds the destination pose.
 * View tools change only that transform, and every Run eases the real target toward it: the
 * special target if one is set, otherwise the main camera. At most one tool is active at a time:
 * the first in list order whose isReadyStart is true starts, and it runs until it reports finished
 * or a drag or layer deploy forces it to end. Nothing runs while Player is playing. The
 * destination pose can be snapshotted and restored, or overwritten from another transform or a
 * timeline camera flag.
 */
using System.Collections.Generic;
using UnityEngine;

public class EditorView_Normal : editorbase
{
    private ViewController Controller;
    private IViewTool[] tools;
    /// <summary>
    /// The single tool currently editing vctmb; null when no tool is active.
    /// </summary>
    private IViewTool actived;
    internal ViewControlTarget mainCam;
    private Vector3 viewCenter;
    public Camera MainCamera;
    /// <summary>
    /// Destination pose that the tools edit; RumClamp moves the real target toward it each frame.
    /// </summary>
    internal Transform vctmb;
    private TransformSnap snap;

    /// <summary>
    /// A set special target decides through CanInteractive; otherwise the 3D mask's pointerStay
    /// flag is used.
    /// </summary>
    internal bool pointerInRightTarget
    {
        get
        {
            if (ViewController.specialTarget != null)
            {
                return ViewController.specialTarget.CanInteractive();
            }
            return VisionMaskGraphic3D.pointerStay;
        }
    }

    /// <summary>
    /// Lerp factor per second: at 60 fps, 15 * (1/60) = 0.25, so each frame covers a quarter of the
    /// remaining distance.
    /// </summary>
    private float transitionSpeed = 15f;
    private float rotateSpeed = 25f;

    public EditorView_Normal(ViewController controller)
    {
        Controller = controller;
        EditorName = "EditorView Normal";
        // Initial destination: 6 up, 10 back, pitched 30 degrees down.
        vctmb = new GameObject("[vctmb]").transform;
        vctmb.position = new Vector3(0f, 6f, -10f);
        vctmb.localEulerAngles = new Vector3(30f, 0f, 0f);
        // List order is priority: UpdateActivedToolAndReady starts the first tool that is ready,
        // so earlier tools win when several are ready.
        List<IViewTool> toolList = new List<IViewTool>();
        toolList.Add(new ViewTool_RunSelector());
        toolList.Add(new ViewTool_Translate());
        toolList.Add(new ViewTool_Rotate());
        toolList.Add(new ViewTool_Scroll(vctmb));
        toolList.Add(new ViewTool_UserKeys(vctmb));
        tools = toolList.ToArray();
        // Schedules a delayed call, with delay argument 1, that copies the target's current pose
        // into vctmb so the first easing does not pull the camera toward the default pose above.
        TalbevikCor.Unity.CoroutineHelper.DoInLater(new System.Action(UpdateDestinatePositionForHandles), 1f);
        MainCamera = Camera.main;
        mainCam = new ViewControlTarget(MainCamera.transform);
        mainCam.Input = new ViewControllerInputUserInputil();
    }

    public override void Run()
    {
        if (Player.isPlaying)
        {
            return;
        }
        run_1();
        RumClamp();
    }

    private Transform getTargetTransform()
    {
        if (ViewController.specialTarget != null)
        {
            return ViewController.specialTarget.Target;
        }
        return mainCam.Target;
    }

    public Transform GetTarget()
    {
        return getTargetTransform();
    }

    private void run_1()
    {
        // The flag is true only while a runtime handle axis is engaged and input 0 is held.
        ViewController.DragViewTrackBack = VAEditor.RT_Axis != Battlehub.RTHandles.RuntimeHandleAxis.None && UserInputUtility.Get(0);
        // A drag or layer deploy ends the active tool at once, and no new tool can start while it
        // lasts.
        if (ForceBlockEditorView())
        {
            if (actived != null)
            {
                actived.End(vctmb);
                actived = null;
            }
            return;
        }
        if (actived == null)
        {
            UpdateActivedToolAndReady();
        }
        // Still null when no tool reported ready this frame.
        if (actived == null)
        {
            return;
        }
        actived.Update(vctmb);
        // Releasing the tool lets a later frame choose again from the whole list.
        if (actived.isFinished())
        {
            actived.End(vctmb);
            actived = null;
        }
    }

    private bool ForceBlockEditorView()
    {
        if (VisionModelDragMove.Working)
        {
            return true;
        }
        if (CanvasLayerDeployer.Working)
        {
            return true;
        }
        return false;
    }

    private void UpdateActivedToolAndReady()
    {
        // An open window stops new tools from starting, but a tool that is already active keeps
        // running.
        if (IVisionWindow.AnyWindowActived)
        {
            return;
        }
        for (int i = 0; i < tools.Length; i++)
        {
            IViewTool tool = tools[i];
            if (tool.isReadyStart())
            {
                tool.Begin(vctmb);
                actived = tool;
                return;
            }
        }
    }

    private void RumClamp()
    {
        // Runs even with no active tool, so the camera keeps settling toward vctmb after a tool
        // ends.
        getTargetTransform().position = Vector3.Lerp(getTargetTransform().position, vctmb.position, transitionSpeed * Time.deltaTime);
        getTargetTransform().rotation = Quaternion.Lerp(getTargetTransform().rotation, vctmb.rotation, rotateSpeed * Time.deltaTime);
    }

    private void UpdateDestinatePositionForHandles()
    {
        if (Player.isPlaying)
        {
            return;
        }
        vctmb.position = getTargetTransform().position;
        vctmb.rotation = getTargetTransform().rotation;
        Ray ray = new Ray(vctmb.position, vctmb.forward);
        // Point along the view ray at a distance equal to the height: at height 6 pitched 30
        // degrees down, it lies 6 units ahead and 3 units lower.
        viewCenter = ray.GetPoint(vctmb.position.y);
    }

    public void UpdateDestinate()
    {
        if (Player.isPlaying)
        {
            return;
        }
        UpdateDestinatePositionForHandles();
    }

    /// <summary>
    /// With a selection, a plane through the selected object facing the view is cast against: on a
    /// hit it returns the object's own position and the distance along the ray. If the plane is
    /// behind, it uses the straight-line distance and returns the ray point at that distance.
    /// Without a selection, the distance comes from CalculateHitObjectDistance.
    /// </summary>
    internal Vector3 CalculateViewCenter(out float distance)
    {
        Ray ray = new Ray(vctmb.position, vctmb.forward);
        if (VAEditor.RuntimeEditor_BT.Selection.activeGameObject)
        {
            GameObject selected = VAEditor.RuntimeEditor_BT.Selection.activeGameObject;
            Vector3 forward = vctmb.forward;
            Plane plane = new Plane(forward, selected.transform.position);
            float enter;
            if (plane.Raycast(ray, out enter))
            {
                distance = enter;
                return selected.transform.position;
            }
            distance = Vector3.Distance(vctmb.position, selected.transform.position);
        }
        else
        {
            distance = CalculateHitObjectDistance(ray);
        }
        return ray.GetPoint(distance);
    }

    /// <summary>
    /// Fallback order is static object hit, then the y=0 ground plane, then the absolute height.
    /// For example, looking upward from height 6 with nothing hit gives 6. The result is clamped to
    /// 0.01..500.
    /// </summary>
    private float CalculateHitObjectDistance(Ray ray)
    {
        float distance = 1f;
        RaycastHit hit;
        if (VisionRaycastHelper.HittestStaticObjects(ray, out hit))
        {
            distance = hit.distance;
        }
        else
        {
            Plane ground = new Plane(Vector3.up, Vector3.zero);
            float enter;
            if (ground.Raycast(ray, out enter))
            {
                distance = enter;
            }
            else
            {
                distance = Mathf.Abs(vctmb.position.y);
            }
        }
        return Mathf.Clamp(distance, 0.01f, 500f);
    }

    internal void tookVctmbSnap()
    {
        snap = new TransformSnap { position = vctmb.position, rotation = vctmb.rotation };
    }

    internal void copyNewTransformInfo(Transform source)
    {
        vctmb.position = source.position;
        vctmb.rotation = source.rotation;
    }

    internal void reasignVcDetail(Vector3 pos, Quaternion rotation)
    {
        vctmb.position = pos;
        vctmb.rotation = rotation;
    }

    internal void reasignVcDetail(Timeline_Camera.FlagsDetail source)
    {
        vctmb.position = source.position;
        vctmb.rotation = source.rotation;
    }

    internal void restoreVctmbSnap()
    {
        // Restores only when both vctmb and a snapshot exist; the snapshot is cleared either way,
        // so a second restore does nothing.
        if (vctmb && snap != null)
        {
            vctmb.position = snap.position;
            vctmb.rotation = snap.rotation;
        }
        snap = null;
    }
}
