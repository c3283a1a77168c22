/*
 * Renders a one-off preview of a model. It activates the model or a clone, takes the union of its
 * renderers' bounds, places a throwaway camera so the padded bounding sphere fits the view,
 * renders into a temporary RenderTexture, and reads the result back into a new Texture2D. The
 * finally block restores the previously active RenderTexture, frees the temporary texture,
 * destroys the camera and any clone, and resets the model's active flag. This also happens on the
 * early null return.
 */
using UnityEngine;

/// <summary>
/// 运行时给模型拍预览图: 临时相机沿 PreviewDirection 看向模型包围盒的中心, 让整个模型 (外加 Padding)
/// 正好落进画面, 渲染到 width x height 的贴图. 设置是全局的, 要临时改的调用者自己先存后还.
/// </summary>
public static class RuntimePreviewGenerator
{
    /// <summary>
    /// 相机看出去的方向 (不必是单位向量).
    /// </summary>
    public static Vector3 PreviewDirection = new Vector3(-0.57735f, -0.57735f, 0.57735f);

    /// <summary>
    /// Alpha only reaches the result with the RGBA32 format, which is used only when the background
    /// is transparent.
    /// </summary>
    public static Color BackgroundColor = new Color(0.3f, 0.3f, 0.3f, 1f);

    /// <summary>
    /// 模型四周留白, 按画面大小的比例 (0.1 即每边留出一成).
    /// </summary>
    public static float Padding;

    /// <summary>
    /// In orthographic mode the framing uses orthographicSize instead of the field of view.
    /// </summary>
    public static bool OrthographicMode;

    /// <summary>
    /// 为 true 时背景透明 (alpha 为 0), 忽略 BackgroundColor 的 alpha.
    /// </summary>
    public static bool TransparentBackground;

    /// <summary>
    /// 给 model 拍一张预览图. shouldCloneModel 为 true 时拍它的一个临时副本, 原物体的状态 (位置, 显隐) 不受影响.
    /// 模型下没有渲染器时返回 null.
    /// </summary>
    public static Texture2D GenerateModelPreview(Transform model, int width = 64, int height = 64, bool shouldCloneModel = false)
    {
        if (!model)
            return null;
        // A clone is destroyed in finally, while the original is only switched active and then
        // restored.
        Transform target = shouldCloneModel ? Object.Instantiate(model.gameObject).transform : model;
        bool wasActive = target.gameObject.activeSelf;
        // GetComponentsInChildren skips inactive objects by default and cameras do not draw them,
        // so the model is forced active for the shot.
        target.gameObject.SetActive(true);
        var cameraObject = new GameObject("[RuntimePreviewCamera]");
        RenderTexture rt = null;
        // Kept so finally can restore it after ReadPixels has switched the active RenderTexture.
        var previousActive = RenderTexture.active;
        try
        {
            if (!TryGetBounds(target, out Bounds bounds))
                return null;

            Camera camera = cameraObject.AddComponent<Camera>();
            camera.clearFlags = CameraClearFlags.SolidColor;
            Color background = BackgroundColor;
            if (TransparentBackground)
                background.a = 0f;
            camera.backgroundColor = background;
            camera.orthographic = OrthographicMode;

            // A zero direction falls back to forward, because normalizing a zero vector gives
            // zero.
            Vector3 direction = PreviewDirection.sqrMagnitude > 0 ? PreviewDirection.normalized : Vector3.forward;
            float aspect = (float)width / height;
            // 包围球半径, 按留白放大; 保证任何朝向下模型都在画面里.
            float radius = bounds.extents.magnitude * (1f + 2f * Padding);
            // For example, extents (1,1,1) and Padding 0.1 give a radius of about 1.732 * 1.2 =
            // 2.08. Bounds that shrink to a point get a tiny radius so the camera distance stays
            // above zero.
            if (radius <= 0)
                radius = 0.01f;
            float distance;
            if (OrthographicMode)
            {
                // orthographicSize is the vertical half-height. For a tall image the horizontal
                // half-width is size * aspect, so the size must be radius / aspect; for example,
                // aspect 0.5 gives 2 * radius.
                camera.orthographicSize = aspect >= 1f ? radius : radius / aspect;
                // In orthographic mode distance only needs to keep the sphere in front of the
                // camera.
                distance = radius * 2f;
            }
            else
            {
                // 竖直视角和水平视角中较窄的那个决定距离.
                float halfFov = camera.fieldOfView * 0.5f * Mathf.Deg2Rad;
                if (aspect < 1f)
                    halfFov = (float)System.Math.Atan(Mathf.Tan(halfFov) * aspect);
                // This is the distance at which the sphere just touches the view cone, since
                // sin(halfFov) = radius / distance. The default 60-degree field of view gives
                // distance = 2 * radius.
                distance = radius / Mathf.Sin(halfFov);
            }
            camera.transform.position = bounds.center - direction * distance;
            camera.transform.rotation = Quaternion.LookRotation(direction);
            // The near plane sits just before the front of the sphere, with a 10% margin, and
            // never below 0.01.
            camera.nearClipPlane = Mathf.Max(0.01f, distance - radius * 1.1f);

            // The 16-bit depth buffer lets the model's surfaces sort correctly.
            rt = RenderTexture.GetTemporary(width, height, 16);
            camera.targetTexture = rt;
            camera.Render();
            camera.targetTexture = null;

            // ReadPixels reads from whichever RenderTexture is active.
            RenderTexture.active = rt;
            var result = new Texture2D(width, height, TransparentBackground ? TextureFormat.RGBA32 : TextureFormat.RGB24, false);
            result.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
            result.Apply(false, false);
            return result;
        }
        finally
        {
            RenderTexture.active = previousActive;
            if (rt != null)
                RenderTexture.ReleaseTemporary(rt);
            Object.DestroyImmediate(cameraObject);
            if (shouldCloneModel)
                Object.DestroyImmediate(target.gameObject);
            else
                target.gameObject.SetActive(wasActive);
        }
    }

    static bool TryGetBounds(Transform target, out Bounds bounds)
    {
        bounds = default;
        bool found = false;
        Vector3 min = default, max = default;
        foreach (var renderer in target.GetComponentsInChildren<Renderer>())
        {
            Bounds b = renderer.bounds;
            // The first renderer seeds min and max and later renderers widen them, so the result
            // is the box around all renderers.
            min = found ? Vector3.Min(min, b.min) : b.min;
            max = found ? Vector3.Max(max, b.max) : b.max;
            found = true;
        }
        // With no renderers, found stays false and the caller returns null.
        if (found)
            bounds = new Bounds((min + max) * 0.5f, max - min);
        return found;
    }
}
