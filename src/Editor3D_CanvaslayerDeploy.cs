/*
 * Moves a canvas layer with the cursor until it is placed. Replace or Deploy passes in the layer,
 * turns off its colliders so the cursor raycast does not hit the layer itself, and activates the
 * editor. Each Run either sets the layer against the hit surface or stands it upright on it, with
 * right-click switching between the two, and the mouse wheel scales it in steps. On release or
 * click, OnReleaseSource deactivates the editor, turns the colliders back on and finishes setting
 * up a new layer.
 */
using TalbevikCor.Unity;
using System.Collections.Generic;
using UnityEngine;

public class Editor3D_CanvaslayerDeploy : editorbase
{
    public Editor3D_CanvaslayerDeploy()
    {
        base.EditorName = "放置画布编辑器 (Editor3D_CanvaslayerDeploy)";
    }

    public override void Dispose()
    {
    }

    public override void Run()
    {
        if (!VAEditor.PointerInViewRect)//判断是不是在3d组件里才能进行编辑
        {
            return;
        }

        var trans = activeSource.transform;
        RaycastHit hfo;
        if (Physics.Raycast(UserInputUtility.mainCameraToScreenPointRay, out hfo))
        {
            switch(activeKeyword)
            {
                case PlaceKeyword.Unknow:break;
                case PlaceKeyword.Normal: RaycastPlaceMag(trans, hfo); break;
                case PlaceKeyword.Stand: RaycastPlaceStand(trans, hfo); break;
            }
        }
        VAEditor.StopRaycastSelectForAwhile();
        if (UserInputUtility.GetDown(VFKeycode.MOUSE_RIGHT_BUTTON))
        {
            switch(activeKeyword)
            {
                case PlaceKeyword.Normal:
                    activeKeyword = PlaceKeyword.Stand;
                    break;
                case PlaceKeyword.Stand:
                    activeKeyword = PlaceKeyword.Normal;
                    break;
            }
            Debug.Log("active keyword chagned.");
        }

        if (CanDeplayCanvasLayer())
        {
            OnReleaseSource();
        }
        else
        {
            // The wheel accumulates in scalemonitor, and each full 0.5 multiplies or divides
            // scalebase by 1.15, keeping the remainder. Example: a wheel value of -1.2 makes 1.2,
            // giving two steps (x1.3225) with 0.2 left.
            scalemonitor -= UserInputUtility.GetMouseWheel();
            while(scalemonitor > scaleThreshold)
            {
                scalemonitor -= scaleThreshold;
                scalebase *= scalerStep;
            }
            while(scalemonitor < - scaleThreshold)
            {
                scalemonitor += scaleThreshold;
                scalebase /= scalerStep;
            }

            // Eases toward the target scale, covering 32.5% of the remaining gap each frame.
            trans.localScale = Vector3.Lerp(trans.localScale, Vector3.one * scalebase, 0.325f);
        }
    }

    /// <summary>
    /// Offsets the layer along the normal by scalebase, then raises it by the vertical half-extent
    /// of its renderers' bounds merged with Add. Its rotation follows the camera about the vertical
    /// axis only.
    /// </summary>
    private void RaycastPlaceStand(Transform trans,RaycastHit hitinfo)
    {
        var esp = Vector3.zero;
        var renderers = trans.GetComponentsInChildren<Renderer>();
        var cnt = renderers.Length;
        if (cnt > 0)
        {
            var bounds = renderers[0].bounds;
            for (int i = 1; i < cnt; i++)
            {
                bounds = bounds.Add(renderers[i].bounds);
            }
            esp = bounds.extents.y * Vector3.up;
        }
        trans.position = hitinfo.point + hitinfo.normal * scalebase + esp;
        trans.rotation = Camera.main.transform.rotation;
        var euler = trans.localEulerAngles;
        euler.z = 0;
        euler.x = 0;
        trans.localEulerAngles = euler;
    }

    private void RaycastPlaceMag(Transform trans,RaycastHit hitinfo)
    {
        // Pushes the layer out along the surface normal by scalebase, then turns it so its forward
        // axis points at the hit point.
        trans.position = hitinfo.point + hitinfo.normal * scalebase;
        trans.LookAt(hitinfo.point);
    }

    /// <summary>
    /// With listenMouseRelease set, placement ends once the left button is up or not held;
    /// otherwise it waits for a click.
    /// </summary>
    private bool CanDeplayCanvasLayer()
    {
        if (listenMouseRelease)
        {
            return UserInputUtility.GetUp(VFKeycode.MOUSE_LEFT_BUTTON) || !UserInputUtility.Get(VFKeycode.MOUSE_LEFT_BUTTON);
        }
        else
        return UserInputUtility.Click;
    }

    private void OnReleaseSource()
    {
        SetDeactive();
        ReEnableColliders();
        // Only a layer not yet checked gets the one-time setup calls, so placing an existing layer
        // again skips them.
        if (!activeSource.ItemChecked)
        {
            activeSource.PrecheckComponents();
            activeSource.OnCreateNew();
            activeSource.OnCanvasCreateFinished();
        }
        activeSource = null;
    }

    private void DisableActiveSourceColliders()
    {
        var colliders = activeSource.GetComponentsInChildren<Collider>();
        milColliders.Clear();
        var len = colliders.Length;
        if (len > 0)
        {
            milColliders.AddRange(colliders);
            for (int i = 0; i < len; i++)
            {
                colliders[i].enabled = false;
            }
        }
    }

    private void ReEnableColliders()
    {
        var cnt = milColliders.Count;
        for (int i = 0; i < cnt; i++)
        {
            milColliders[i].enabled = true;
        }
        milColliders.Clear();
    }

    public void Replace(ICanvasLayer prefab, PlaceKeyword keyword = PlaceKeyword.Normal, bool mouseReleaseDeploy = true)
    {
        activeSource = prefab;
        DisableActiveSourceColliders();
        SetActive();
        activeSource.name = string.Format("画布 #{0}", GetCounterString());
        CursorGraphic.instance.SetActive("");
        listenMouseRelease = mouseReleaseDeploy;
        activeKeyword = keyword;
    }

    /// <summary>
    /// Numbers the layer as the count of ICanvasLayer objects in the scene plus one.
    /// </summary>
    private object GetCounterString()
    {
        return Object.FindObjectsOfType<ICanvasLayer>().Length + 1;
    }

    /// <summary>
    /// Destroys any layer still being placed, then starts placing prefab. listenMouseRelease is
    /// then turned off, so the drop happens on the next click rather than on release.
    /// </summary>
    public void Deploy(ICanvasLayer prefab)
    {
        if (activeSource != null)
        {
            UnityEngine.Object.Destroy(activeSource.gameObject);
        }
        activeSource = prefab;
        Replace(activeSource, PlaceKeyword.Normal ,true);
        listenMouseRelease = false;
    }



    /// <summary>
    /// Wheel scaling state: scalemonitor holds unspent wheel travel, and scalebase is the current
    /// target scale and the distance kept from the surface.
    /// </summary>
    private float scaleThreshold = 0.5f;
    private const float scalerStep = 1.15f;
    private float scalemonitor = 0;
    private float scalebase = 1;
    private ICanvasLayer activeSource;

    private List<Collider> milColliders = new List<Collider>();
    private bool listenMouseRelease;
    private PlaceKeyword activeKeyword = PlaceKeyword.Unknow;
}
