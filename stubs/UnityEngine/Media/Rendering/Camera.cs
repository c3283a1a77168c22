// Stand-in for Unity's engine (UnityEngine.Camera): keeps its settings and computes the screen, viewport
// and world conversions from its transform, field of view and the screen (or target texture) size.
// It draws nothing: Render clears a target texture to the background colour when asked to and sends
// OnRenderObject to the scripts.
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        float? m_Aspect;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public bool orthographic { get; set; }
        public float orthographicSize { get; set; } = 5f;
        public float depth { get; set; }
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19215687f, 0.3019608f, 0.4745098f, 0f);
        public DepthTextureMode depthTextureMode { get; set; }
        public CameraType cameraType { get; set; } = CameraType.Game;
        public int targetDisplay { get; set; }
        public bool forceIntoRenderTexture { get; set; }
        public RenderTexture targetTexture { get; set; }

        /// <summary>The viewport rectangle, 0-1 of the target.</summary>
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        int TargetWidth => targetTexture != null ? targetTexture.width : Screen.width;
        int TargetHeight => targetTexture != null ? targetTexture.height : Screen.height;

        public Rect pixelRect
        {
            get
            {
                var r = rect;
                return new Rect(r.x * TargetWidth, r.y * TargetHeight, r.width * TargetWidth, r.height * TargetHeight);
            }
        }

        /// <summary>Width over height of the pixel rect, unless set.</summary>
        public float aspect
        {
            get => m_Aspect ?? (pixelRect.height > 0 ? pixelRect.width / pixelRect.height : 1f);
            set => m_Aspect = value;
        }

        /// <summary>The first enabled camera tagged MainCamera.</summary>
        public static Camera main
            => FindObjectsOfType<Camera>().Where(c => c.isActiveAndEnabled && c.gameObject.tag == "MainCamera").OrderBy(c => c.depth).FirstOrDefault();

        /// <summary>The camera being rendered, during its Render.</summary>
        public static Camera current { get; private set; }

        public void Render()
        {
            var previous = current;
            current = this;
            try
            {
                if (targetTexture != null && clearFlags == CameraClearFlags.SolidColor)
                    targetTexture.Fill(backgroundColor);
                // After the scene, each active script gets OnRenderObject, as in Unity.
                foreach (var mb in FindObjectsOfType<MonoBehaviour>())
                    if (mb.isActiveAndEnabled)
                        mb.CallMessage("OnRenderObject");
            }
            finally
            {
                current = previous;
            }
        }

        readonly System.Collections.Generic.List<(Rendering.CameraEvent evt, Rendering.CommandBuffer buffer)> m_CommandBuffers
            = new System.Collections.Generic.List<(Rendering.CameraEvent, Rendering.CommandBuffer)>();

        /// <summary>Attaches the buffer at the point of rendering; it is kept, not run, as nothing is drawn.</summary>
        public void AddCommandBuffer(Rendering.CameraEvent evt, Rendering.CommandBuffer buffer)
        {
            if (buffer == null)
                throw new System.NullReferenceException("buffer is null");
            m_CommandBuffers.Add((evt, buffer));
        }

        public void RemoveCommandBuffer(Rendering.CameraEvent evt, Rendering.CommandBuffer buffer)
            => m_CommandBuffers.Remove((evt, buffer));

        // Half extents of the view at distance 1 (perspective) or in world units (orthographic).
        Vector2 HalfExtent(float distance)
        {
            float halfH = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
            return new Vector2(halfH * aspect, halfH);
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            // Camera space here looks down +z, as the transform's forward.
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var half = HalfExtent(local.z);
            if (half.x == 0f || half.y == 0f)
                return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3(local.x / half.x * 0.5f + 0.5f, local.y / half.y * 0.5f + 0.5f, local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var half = HalfExtent(position.z);
            var local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 ViewportToScreenPoint(Vector3 position)
        {
            var p = pixelRect;
            return new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            var p = pixelRect;
            return new Vector3(p.width == 0 ? 0 : (position.x - p.x) / p.width, p.height == 0 ? 0 : (position.y - p.y) / p.height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position) => ViewportToScreenPoint(WorldToViewportPoint(position));

        /// <summary>The ray from the near plane through the viewport point.</summary>
        public Ray ViewportPointToRay(Vector3 position)
        {
            var near = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var dir = orthographic ? transform.forward : (near - transform.position).normalized;
            return new Ray(near, dir);
        }

        public Ray ScreenPointToRay(Vector3 position) => ViewportPointToRay(ScreenToViewportPoint(position));
    }

    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2,
        Depth = 3,
        Nothing = 4
    }

    [System.Flags]
    public enum DepthTextureMode
    {
        None = 0,
        Depth = 1,
        DepthNormals = 2,
        MotionVectors = 4
    }

    [System.Flags]
    public enum CameraType
    {
        Game = 1,
        SceneView = 2,
        Preview = 4,
        VR = 8,
        Reflection = 16
    }
}
