/*
 * Base for tools driven by one mouse button, which each subclass picks by setting mouseButton.
 * isReadyStart passes only on the frame that button goes down over the view, and only when no
 * track drag or nav-point handle is active. It also captures Alt at that moment, so the mode stays
 * fixed for the whole drag even if Alt is released. isFinished reports true as soon as the button
 * is no longer held.
 */
using UnityEngine;

public abstract class ViewTool_Base : IViewTool
{
    protected int mouseButton;
    protected bool isAlt;

    public abstract void Begin(Transform vctmb);


    public abstract void End(Transform vctmb);


    public bool isFinished()
    {
        return !ViewController.Input.Get(mouseButton);
    }

    public virtual bool isReadyStart()
    {
        if (canRunViewTool())
        {
            isAlt = ViewController.Input.Alt;
            return true;
        }
        return false;
    }
    private bool canRunViewTool()
    {
        if (!ViewController.pointerInRightTarget) { return false; }
        if (!PointerDownInViewGraphic()) { return false; }
        if (ViewController.DragViewTrackBack) { return false; }
        if (PathEditorIndexGUI.Activated && w2sRoleNavPointAgent.AnyItemHited) { return false; }
        if (w2sRoleNavPointAgent.isDragingHandling) { return false; }
        return true;
    }

    private bool PointerDownInViewGraphic()
    {
        return ViewController.Input.GetDown(mouseButton) && (ViewController.pointerInRightTarget || VisionMaskGraphic3D.pointerDownIN);
    }


    public abstract void Update(Transform vctmb);
}
