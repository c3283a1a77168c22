/*
 * Handles a focus key inside isReadyStart, which always returns false, so the tool never becomes
 * active. Pressing F frames the selected object that carries ExposeToEditor by moving the
 * transform back along its current forward and looking at the bounds centre. The most recently
 * constructed instance is kept in a static field, and SendFocus and the static SetFocusTarget act
 * through it, doing nothing when no instance has been built.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// 用户定义的 摄像机操作工具.
/// </summary>
public class ViewTool_UserKeys : IViewTool
{
    private Transform vctmb;

    private static ViewTool_UserKeys lastInstantiate;
    private KeyCode FocusKey = KeyCode.F;

    public ViewTool_UserKeys(Transform vctm)
    {
        vctmb = vctm;
        lastInstantiate = this;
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
        if (CanFocusGameobject())
        {
            FocusCurrentSelectedOjbect(vctmb);
        }

        return false;
    }

    private void FocusCurrentSelectedOjbect(Transform vctmb)
    {
        // If any link in the chain is null or the selection has no ExposeToEditor, nothing moves.
        var selectedGameObj = VAEditor.RuntimeEditor_BT?.Selection?.activeGameObject?.GetComponent<Battlehub.RTCommon.ExposeToEditor>();
        if (selectedGameObj)
        {
            SetFocusTarget(vctmb, selectedGameObj);
        }
    }

    private void SetFocusTarget(Transform vctmb, Battlehub.RTCommon.ExposeToEditor selected)
    {
        var boundMax = selected.CalculateBounds(0.01f);
        var size = boundMax.size;
        var scale = selected.transform.lossyScale;
        // The framing distance is the largest bounds extent times the matching lossy scale: size
        // (2, 4, 1) with scale (1, 1, 3) gives max(2, 4, 3) = 4, and the transform is placed 8
        // units from the centre.
        var distance = Mathf.Max(size.x * scale.x, size.y * scale.y, size.z * scale.z);
        var forward = vctmb.transform.forward;
        // The current forward direction is kept, so the view approaches along its existing
        // heading; LookAt then points it at the centre.
        vctmb.transform.position = boundMax.center - forward * distance * 2;
        vctmb.transform.LookAt(boundMax.center);
    }

    private bool CanFocusGameobject()
    {
        return ViewController.Input.GetDown(FocusKey);
    }

    public void Update(Transform vctmb)
    {
        TalbevikDebug.NotImplementedException();
    }

    public static void SendFocus()
    {
        lastInstantiate?.FocusCurrentSelectedOjbect(lastInstantiate?.vctmb);
    }

    public static void SetFocusTarget(Battlehub.RTCommon.ExposeToEditor target)
    {
        lastInstantiate?.SetFocusTarget(lastInstantiate?.vctmb, target);
    }
}
