/*
 * Rotation tool for a rect. On each drag step it maps the current and previous mouse positions
 * through rays onto the plane through Center and rotates the target about Center by the signed
 * angle between them. SetCenter must run before Begin, because every step reads Center.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CanvasLayerRectangleTool_Rotate : CanvasLayerRectangleTools
{
    private Vector2 lastFramePos = Vector2.zero;

    public RectTransform Center { get; private set; }

    public CanvasLayerRectangleTool_Rotate(RectMonoBehaviour target) : base(target)
    {
    }

    public override void Begin(PointerEventData eventData)
    {
        // The pivot is reset to the middle, and the angle returned here is discarded; the call
        // only records lastFramePos so the first drag step measures from the press.
        target.Rect.ResetPivot(Vector2.one * .5f);
        ReadChange(eventData);
    }

    public override void Draging(PointerEventData eventData)
    {
        float deltaAngle = ReadChange(eventData);
        // Rotation is about the world z axis through Center's position.
        target.Rect.RotateAround(Center.position, Vector3.forward, deltaAngle);
    }

    float ReadChange(PointerEventData eventData)
    {
        //建立进入焦点的位置的射线，读取该射线与平面的交点。
        if (!canvas)
            canvas = Center.GetComponentInParent<Canvas>();
        //首先，我们需要知道这个画布的位置。
        RectTransform rootRect = canvas.transform as RectTransform;
        //画布的位置
        Vector3 canvasPos = Center.position - canvas.transform.position
            + new Vector3(rootRect.rect.width / 2, rootRect.rect.height / 2);
        Vector3 mousePosition = Input.mousePosition;
        mousePosition.z = canvasPos.z;
        mousePosition = canvas.ZoomFromScreenResolution(mousePosition);
        //计算射线交点。
        Ray ray = new Ray(mousePosition + Vector3.back, Vector3.forward);
        Plane plane = new Plane(Vector3.back, Center.position);
        plane.Raycast(ray, out float enter);
        Vector3 hit = ray.GetPoint(enter);
        // The same ray and plane projection is repeated for last frame's mouse position to get the
        // starting point of this step.
        mousePosition = lastFramePos;
        mousePosition.z = canvasPos.z;
        mousePosition = canvas.ZoomFromScreenResolution(mousePosition);
        //计算射线交点。
        ray = new Ray(mousePosition + Vector3.back, Vector3.forward);
        plane.Raycast(ray, out enter);
        Vector3 begin = ray.GetPoint(enter);
        Center.rotation = Quaternion.identity;
        //计算角度。
        Vector2 screenPos = Center.position;
        screenPos += SceneMainRectToCamera.ScreenSize * 0.5f;
        screenPos.x += 2000;
        // Both points are taken relative to canvasPos, which is Center's offset from the canvas
        // plus half the canvas size.
        Vector2 v0 = begin - canvasPos, v1 = hit - canvasPos;
        lastFramePos = UserInputUtility.MousePosition;
        lastFramePos = Input.mousePosition;
        // The cross product's z gives the sign: v0 (1,0) to v1 (0,1) yields +90, to (0,-1) yields
        // -90.
        float value = Vector2.Angle(v0, v1)
            * (Vector3.Cross(v0, v1).z > 0 ? 1 : -1);
        return value;
    }

    internal void SetCenter(RectTransform rotateCenter)
    {
        Center = rotateCenter;
    }

    /// <summary>
    /// Builds a multi-line debug dump of Center, screen and mouse positions.
    /// </summary>
    public override string ToString()
    {
        string formate = string.Empty;
        formate += "旋转\n";
        formate += string.Format("Center:{0}\n", Center.position);
        formate += string.Format("Screen:{0}\n", (Vector2)Center.position + SceneMainRectToCamera.ScreenSize * 0.5f);
        formate += string.Format("Mouse:{0}\n", UserInputUtility.MousePositionv2);
        formate += string.Format("Center:{0}\n", Center.position);
        formate += string.Format("Anchor3D:{0}\n", Center.anchoredPosition3D);
        formate += string.Format("Anchor:{0}\n", Center.anchoredPosition);
        return formate;
    }
}
