/*
 * Performs wheel zoom entirely inside isReadyStart, which always returns false, so the movement
 * happens during the readiness check and the tool never becomes active. While VisionModelDeployer
 * is working, Ctrl must be held. Each nonzero wheel value moves the transform given to the
 * constructor along its forward axis by the wheel value × sense × 0.5, where the sense is a
 * distance to what lies ahead, clamped to 1..500. The sense is cached between calls, so zoom speed
 * changes smoothly instead of jumping on every tick.
 */
using System;
using UnityEngine;

public class ViewTool_Scroll : IViewTool
{
    private Transform vctmb;
    private Plane ground;

    private float scrollSpeed = 0.5f;
    private float senceUpdateTime;
    private float lastUpdateSence = 1;

    /// <summary>
    /// Ratio band for the cached sense: with a cached value of 20, new distances between 16 and 25
    /// keep it until its one-second lifetime ends, while 30 or 15 replace it at once.
    /// </summary>
    private float senceGrewThreathold = 1.25f;

    public ViewTool_Scroll(Transform target)
    {
        vctmb = target;
        ground = new Plane(Vector3.up, Vector3.zero);
    }

    public void Begin(Transform vctmb)
    {
        TalbevikDebug.NotImplementedException();
    }

    public void End(Transform vctmb)
    {
        TalbevikDebug.NotImplementedException();
    }

    public bool isFinished()
    {
        TalbevikDebug.NotImplementedException();
        return false;
    }

    public bool isReadyStart()
    {
        if (VisionModelDeployer.Working && !UserInputUtility.Ctrl) { return false; }
        if (ViewController.pointerInRightTarget)
        {
            // The method uses the constructor's transform field; the vctmb parameters of the
            // interface methods are separate.
            var value = ViewController.Input.GetMouseWheel();
            if (value != 0)
            {
                var r = new Ray(vctmb.position, vctmb.forward);

                var scroll = ComputeSence(r);

                scroll = Mathf.Clamp(scroll, 1, 500);
                // Example: sense 40 and wheel 0.1 move the transform 0.1 × 40 × 0.5 = 2 units
                // forward; a sense of 0.3 is raised to 1 first.
                var dPosi = value * ((scroll * scrollSpeed) * vctmb.transform.forward);

                vctmb.transform.position += dPosi;
            }
        }

        return false;
    }

    /// <summary>
    /// 计算一个由远近决定的滚动速度.
    /// </summary>
    /// <param name="ray"></param>
    /// <returns></returns>
    private float ComputeSence(Ray ray)
    {
        float dis = 1;
        if (VisionRaycastHelper.HittestStaticObjects(ray, out var raycastHit))
        {
            dis = raycastHit.distance;
        }
        else
        {
            if (ground.Raycast(ray, out var gdis))
            {
                dis = gdis;
            }
            else
            {
                // When the ray misses both static objects and the ground plane, as when looking
                // up, the height above y = 0 stands in for distance.
                dis = Mathf.Abs(vctmb.position.y);
            }
        }

        if (Time.time > senceUpdateTime || dis > (senceGrewThreathold * lastUpdateSence) || dis < (lastUpdateSence / senceGrewThreathold))
        {
            lastUpdateSence = dis;
            senceUpdateTime = Time.time + 1;
        }

        //Retrive editor settting: Selection allways has first canparing position.
        var x = VAEditor.RuntimeEditor_BT.Selection.activeGameObject;
        if (x)
        {
            float distance = Vector3.Distance(vctmb.position, x.transform.position);
            // A selected object closer than the cached sense lowers it, and the cache keeps the
            // lower value, so zoom slows near the selection.
            if (Math.Abs(lastUpdateSence) > Math.Abs(distance))
            {
                //Set sence for first-person camera.( First person cam moving happenning with question: a looong dis could not move wall close to the eyes)
                lastUpdateSence = distance;
            }
        }

        return lastUpdateSence;
    }

    public void Update(Transform vctmb)
    {
    }
}
