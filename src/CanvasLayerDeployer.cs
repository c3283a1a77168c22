/*
 * Places a canvas layer in the 3D view by following the mouse ray, then drops it on a click or on
 * mouse release. Replace or Deploy takes a layer, disables its colliders, activates this component
 * and sets a placement mode. While the pointer is in the view, Update then moves, orients and
 * rescales the layer every frame. Once the deploy condition is met, OnReleaseSource deactivates
 * this object, restores the colliders, runs the layer's creation steps if they have not already
 * run, and clears activeSource. activeSource must be set before this object becomes active,
 * because Update uses it without a null check.
 */
using UnityEngine;
using HRenderer = UnityEngine.Renderer;
using System.Collections.Generic;
using TalbevikCor.Unity;
/// <summary>
/// 画布预制件布置器
/// 
/// 布置器用于快速部署某个画布预制件到场景中
/// 
/// 唯一实例中已存在一个画布资源,要求第一个操作函数,
/// 涉及资源切换时,应首先销毁已激活的资源
/// 
/// </summary>
public class CanvasLayerDeployer : MonoBehaviour
{
    /// <summary>
    /// Each 0.5 of accumulated wheel movement multiplies or divides the target scale by 1.15.
    /// </summary>
    const float scalerStep = 1.15f;
    /// <summary>
    /// scalemonitor accumulates wheel input until it passes scaleThreshold. scalebase is the target
    /// uniform scale and also the distance the layer is pushed off the hit surface.
    /// </summary>
    float scalemonitor = 0f, scaleThreshold = .5f, scalebase = 1f;
    ICanvasLayer activeSource;
    bool listenMouseRelease;
    PlaceKeyword activeKeyword;
    /// <summary>
    /// Null when VisionEditor.Editor is null, and in that case Working reports false.
    /// </summary>
    static Editor3D_CanvaslayerDeploy deployer => VisionEditor.Editor?.Get<Editor3D_CanvaslayerDeploy>();
    public static bool Working
    {
        get
        {
            var p = deployer;
            return p != null && p.isActived;
        }
    }
    void Update()
    {
        if (!VAEditor.PointerInViewRect)
            return;

        var trans = activeSource.transform;
        if (Physics.Raycast(UserInputUtility.mainCameraToScreenPointRay, out var hitinfo))
            switch (activeKeyword)
            {
                case PlaceKeyword.Unknow:
                    break;
                case PlaceKeyword.Normal:
                    RaycastPlaceMag(trans, hitinfo);
                    break;
                case PlaceKeyword.Stand:
                    RaycastPlaceStand(trans, hitinfo);
                    break;
            }

        VAEditor.StopRaycastSelectForAwhile();

        // Right mouse button (button 1) switches between Normal and Stand; Unknow is left as it
        // is.
        if (UserInputUtility.GetDown(1))
        {
            switch (activeKeyword)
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
            // Example: a wheel value of -1.2 adds 1.2 to scalemonitor. Two loop passes remove 1.0
            // and leave 0.2, and scalebase grows by 1.15 squared, about 1.3225.
            scalemonitor -= UserInputUtility.GetMouseWheel();
            while (scalemonitor > scaleThreshold)
            {
                scalemonitor -= scaleThreshold;
                scalebase *= scalerStep;
            }
            while (scalemonitor < -scaleThreshold)
            {
                scalemonitor += scaleThreshold;
                scalebase /= scalerStep;
            }

            // Lerping by 0.325 each frame eases the local scale toward the target instead of
            // snapping to it.
            trans.localScale = Vector3.Lerp(trans.localScale, Vector3.one * scalebase, 0.325f);
        }
    }

    void RaycastPlaceStand(Transform trans, RaycastHit hitinfo)
    {
        var shiftY = Vector3.zero;
        // The bounds of all child renderers are combined with Add. Half their height becomes
        // shiftY, which raises the layer above the offset hit point.
        var rs = trans.GetComponentsInChildren<HRenderer>();
        if (rs.Length > 0)
        {
            var bound = rs[0].bounds;
            for (int i = 1; i < rs.Length; i++)
                bound = bound.Add(rs[i].bounds);
            shiftY = bound.extents.y * Vector3.up;
        }

        trans.position = hitinfo.point + hitinfo.normal * scalebase + shiftY;

        // Starts from the camera rotation and then zeroes x and z, so the layer keeps the camera's
        // heading but only turns about Y.
        trans.rotation = UnityEngine.Camera.main.transform.rotation;
        var euler = trans.localEulerAngles;
        euler.z = 0;
        euler.x = 0;
        trans.localEulerAngles = euler;
    }

    void RaycastPlaceMag(Transform trans, RaycastHit hitinfo)
    {
        // Moves the layer scalebase units out along the surface normal, then LookAt turns its
        // forward axis back toward the hit point.
        trans.position = hitinfo.point + hitinfo.normal * scalebase;
        trans.LookAt(hitinfo.point);
    }

    private bool CanDeplayCanvasLayer()
    {
        // In release mode the layer drops as soon as the left button is up or no longer held;
        // otherwise it waits for a Click.
        if (listenMouseRelease)
            return (UserInputUtility.GetUp(0) || !UserInputUtility.Get(0));
        else
            return UserInputUtility.Click;
    }

    void OnReleaseSource()
    {
        gameObject.SetActive(false);
        ReEnableColliders();

        // ItemChecked stops an already prepared layer from being initialised again; the three
        // setup calls run in this order.
        if (!activeSource.ItemChecked)
        {
            activeSource.PrecheckComponents();
            activeSource.OnCreateNew();
            activeSource.OnCanvasCreateFinished();
        }
        activeSource = null;
    }



    /// <summary>
    /// Holds exactly the colliders that DisableActiveSourceColliders turned off, so that
    /// ReEnableColliders restores only those.
    /// </summary>
    List<Collider> milColliders = new List<Collider>();
    void DisableActiveSourceColliders()
    {
        Collider[] cs = activeSource.GetComponentsInChildren<Collider>();
        milColliders.Clear();
        int count = cs.Length;
        if (count > 0)
        {
            milColliders.AddRange(cs);
            for (int i = 0; i < count; i++)
                cs[i].enabled = false;
        }
    }
    void ReEnableColliders()
    {
        int count = milColliders.Count;
        for (int i = 0; i < count; i++)
            milColliders[i].enabled = true;
        milColliders.Clear();
    }

    public void Replace(ICanvasLayer prefab, PlaceKeyword keyword = PlaceKeyword.Normal, bool mouseReleaseDeploy = true)
    {
        activeSource = prefab;
        DisableActiveSourceColliders();

        gameObject.SetActive(true);
        // The suffix is the number of ICanvasLayer objects FindObjectsOfType returns, plus one;
        // for example, three found gives #4.
        activeSource.name = $"画布 #{GetCounterString()}";

        CursorGraphic.instance.SetActive(string.Empty);

        listenMouseRelease = mouseReleaseDeploy;
        activeKeyword = keyword;
    }

    object GetCounterString()
    {
        return UnityEngine.Object.FindObjectsOfType<ICanvasLayer>().Length + 1;
    }

    public void Deploy(ICanvasLayer prefab)
    {
        // Destroys the layer still being placed before taking the new one. Deploy then overrides
        // the release mode that Replace set, so placement ends on a click.
        if (activeSource != null)
            UnityEngine.Object.Destroy(activeSource.gameObject);
        activeSource = prefab;
        Replace(activeSource, PlaceKeyword.Normal, true);
        listenMouseRelease = false;
    }

    /// <summary>
    /// With error set to true, any call to this member fails to compile.
    /// </summary>
    [System.Obsolete("不在使用此方案, 请改用VisionEditor.Editor3D_CanvasLayerDeployer 替代", true)]
    internal static CanvasLayerDeployer GetInstance()
    {
        return null;
    }
}
