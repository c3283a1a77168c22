/*
 * Right-button view tool. Begin stores a pivot from ViewController.CalculateViewCenter, the press
 * position and a snapshot of the transform. Update then orbits the pivot when Alt was held at
 * start, or otherwise sets absolute look angles from the snapshot plus the pointer offset. End
 * only clears the captured Alt flag.
 */
using UnityEngine;

public class ViewTool_Rotate : ViewTool_Base
{
    private Vector2 pointerDownPosition;
    private Vector3 originCenter;
    private TransformSnapshot snapshot;
    private Vector2 downposition;
    private Vector3 viewCenter;

    private bool lockAngleZ = true;

    /// <summary>
    /// velocty off on agle
    /// </summary>
    private float rotationSpeed = 0.15f;

    /// <summary>
    /// Rotate around object's velocity
    /// </summary>
    private float rotateAroundSpeed = 235;

    public ViewTool_Rotate()
    {
        mouseButton = 1;
    }

    public override void Begin(Transform vctmb)
    {
        viewCenter = ViewController.CalculateViewCenter(out var distance);
        pointerDownPosition = ViewController.Input.MousePositionv2;
        snapshot = new TransformSnapshot(vctmb.transform);
        downposition = ViewController.Input.MousePositionv2;
    }

    public override void Update(Transform vctmb)
    {
        var pointerTrans = ViewController.Input.MousePositionv2 - downposition;
        if (isAlt)
        {
            // Orbit steps use the per-frame legacy mouse axes and so accumulate, unlike look mode,
            // which is recomputed from the snapshot each frame.
            vctmb.transform.RotateAround(viewCenter, vctmb.right, -UnityEngine.Input.GetAxis("Mouse Y") * rotateAroundSpeed * Time.deltaTime);
            vctmb.transform.RotateAround(viewCenter, Vector3.up, UnityEngine.Input.GetAxis("Mouse X") * rotateAroundSpeed * 2 * Time.deltaTime);
            var ea = vctmb.eulerAngles;
            ea.z = 0;
            vctmb.transform.eulerAngles = ea;
            // The orbited pose is copied onto ViewController.TargetTransform so that transform
            // matches the proxy.
            ViewController.TargetTransform.position = vctmb.position;
            ViewController.TargetTransform.rotation = vctmb.rotation;
        }
        else
        {
            // Example: a drag of (200, -50) px adds 200 × 0.15 = 30° of yaw and +7.5° on x,
            // tilting the view down; roll is forced to 0 while lockAngleZ is set.
            var angle = snapshot.eulerAngles + (Vector3.up * pointerTrans.x - Vector3.right * pointerTrans.y) * rotationSpeed;
            if (lockAngleZ)
            {
                angle.z = 0;
            }

            vctmb.eulerAngles = angle;
        }
    }

    public override void End(Transform vctmb)
    {
        isAlt = false;
    }
}
