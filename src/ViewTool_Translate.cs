/*
 * Left-button view tool. Begin records the start height, press position, the up and right axes and
 * the origin of the transform. Update calls one of two delegates chosen by the Alt state captured
 * at start: a pan from the origin scaled by the start height, or a dolly along forward driven by
 * mouse speed and scaled by the view-centre distance.
 */
using Battlehub.RTCommon;
using UnityEngine;

public class ViewTool_Translate : ViewTool_Base
{
    private delegate void UpdateView(Transform target);

    private IRTE Editor;
    private Transform vctmb;
    private Vector2 pointerDownPosition;
    private Vector3 transUp, transRight;
    private Vector3 originPosition;

    private float startDistance;

    private UpdateView normalUpdate;
    private UpdateView altUpdate;

    private float scrollSpeed = 0.001f;
    public float dragSpeed = 0.002f;
    private static readonly Vector2 preferAxis = Vector2.one;

    public ViewTool_Translate()
    {
        mouseButton = 0;
        altUpdate = DragZoom;
        normalUpdate = DragTranslate;
    }

    public override void Begin(Transform vctmb)
    {
        startDistance = Mathf.Abs(vctmb.position.y);
        pointerDownPosition = ViewController.Input.MousePositionv2;
        transUp = vctmb.transform.up;
        transRight = vctmb.transform.right;
        originPosition = vctmb.transform.position;
    }

    public override void Update(Transform vctmb)
    {
        if (isAlt)
        {
            altUpdate(vctmb);
        }
        else
        {
            normalUpdate(vctmb);
        }
    }

    private void DragTranslate(Transform vctmb)
    {
        var pointerTrans = ViewController.Input.MousePositionv2 - pointerDownPosition;

        var offset = transUp * (-pointerTrans.y) - transRight * pointerTrans.x;
        // Example: at height 50 the speed is 0.002 × 50 = 0.1, so a 100 px drag to the right moves
        // the transform 10 units left, opposite to the pointer; heights are clamped to 0.25..500.
        var speed = dragSpeed * Mathf.Clamp(startDistance, 0.25f, 500);

        offset *= speed;
        vctmb.transform.position = originPosition + offset;
    }

    private void DragZoom(Transform vctmb)
    {
        var dir = ViewController.Input.MouseSpeed;
        var viewCenter = ViewController.CalculateViewCenter(out var dist);
        // With preferAxis (1, 1), moving the mouse right or down dollies forward and left or up
        // dollies back; each step is scaled by the view-centre distance, so the speed is
        // proportional to how far away the centre is.
        var deltaPosition = (dir.x * preferAxis.x - dir.y * preferAxis.y) * vctmb.transform.forward * scrollSpeed * dist;
        vctmb.transform.position += deltaPosition;
    }

    public override bool isReadyStart()
    {
        return base.isReadyStart();
    }

    public override void End(Transform vctmb) { }
}
