/*
 * Draws a custom handle's meshes into a camera through a command buffer and keeps that camera's
 * viewport matched to the scene view rectangle. SetCamera must come before Init, because Init
 * creates the command buffer only when a camera is present. Init instantiates the handle prefab,
 * attaches EditorSceneCustomHandle, adds a mesh cache to it and then deactivates this object. Each
 * Update fits the viewport, moves the handle, refreshes the mesh cache and rebuilds the buffer. A
 * mouse button 0 press tests the handle colliders.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

using UnityEngine.Rendering;
using Battlehub.RTCommon;

/// <summary>
/// 放在3DSceneCamera上获得他的Camera,根据Scene上的一个矩形来渲染,放在MainCanvas上
/// </summary>
public class EditorSceneCamera : MonoBehaviour
{
    public Camera activedCamera;

    #region Render

    Transform handle;

    internal void SetCamera(Camera cam)
    {
        activedCamera = cam;
    }

    
    bool m_destroyRenderersCache;
    bool m_destroyMeshesCache;

    /// <summary>
    /// Where in the camera's rendering the command buffer runs; it is also part of the buffer's
    /// name.
    /// </summary>
    [SerializeField]
    private CameraEvent m_cameraEvent = CameraEvent.BeforeImageEffects;

    CommandBuffer m_commandBuffer;
    CommandBuffer m_commandBufferOverride;

    public Camera Camera
    {
        get { return activedCamera; }
    }

    /// <summary>
    /// Assigning a new cache first passes the old one to DestroyMeshesCache.
    /// </summary>
    private CustomHandleMeshCache m_meshesCache;
    public CustomHandleMeshCache MeshesCache
    {
        get { return m_meshesCache; }
        set
        {
            DestroyMeshesCache();
            m_meshesCache = value;
        }
    }

    /// <summary>
    /// The handle must exist before the cache is added to its GameObject, which is why
    /// init_create_def_handle runs first.
    /// </summary>
    internal void Init()
    {
        init_create_def_handle();
        init_pre_check_caches();
        init_def_cache();

        m_Handle.meshCache = m_meshesCache;

        base.gameObject.SetActive(false);
    }

    private EditorSceneCustomHandle m_Handle;
    public EditorSceneCustomHandle Handle
    {
        get { return m_Handle; }
    }

    #endregion

    VisionEditorCameraView mainCameraRect;
    Canvas mainCameraRectCanvas;

    void init_create_def_handle()
    {
        var destinate = Global.Data.GetNamedAssets<GameObject>("CustomHandle");

        var ins = GameObject.Instantiate(destinate);
        handle = ins.transform;
        handle.name = "[Editor3D HandleGrapchic]";


        m_Handle = handle.gameObject.AddComponent<EditorSceneCustomHandle>();
        m_Handle.camHost = this.transform;
        m_Handle.Init();
    }
    void init_pre_check_caches()
    {
        if (m_commandBufferOverride == null)
        {
            CreateCommandBuffer();
        }

        if (m_meshesCache != null)
        {
            m_meshesCache.Refreshing += OnRefresh;
        }
    }

    void init_def_cache()
    {
        MeshesCache = handle.gameObject.AddComponent<CustomHandleMeshCache>();
        MeshesCache.Init();
        MeshesCache.Refresh();
    }

    void Update()
    {
        UpdateSceneView();
        Handle.SyncPositions();
        MeshesCache.Refresh();
        RefreshCommandBuffer();

        if(UserInputUtility.GetDown(0))
        {
            Handle.TestRaycast(UserInputUtility.mainCameraToScreenPointRay);
        }
    }

    /// <summary>
    /// Lazily finds the camera view and its parent canvas, and does nothing while none exists. Size
    /// is normalized by the canvas rect and position by the screen. Example: a RectSize.x of 960 on
    /// a 1920-wide canvas gives sx = 0.5, and a RectPosition.x of 480 on a 1920-wide screen gives
    /// cx = 0.25.
    /// </summary>
    private void UpdateSceneView()
    {
        if (!mainCameraRect)
        {
            mainCameraRect = GameObject.FindObjectOfType<VisionEditorCameraView>();
            if (mainCameraRect)
                mainCameraRectCanvas = mainCameraRect.transform.GetComponentInParent<Canvas>();
        }


        if (!mainCameraRect) return;

        var area = (mainCameraRectCanvas.transform as RectTransform).rect;

        var sx = SceneMainRectToCamera.RectSize.x / area.width;
        var sy = SceneMainRectToCamera.RectSize.y / area.height;

        var cx = SceneMainRectToCamera.RectPosition.x / area.width;
        var cy = SceneMainRectToCamera.RectPosition.y / area.height;

        cx = SceneMainRectToCamera.RectPosition.x / Screen.width;
        cy = SceneMainRectToCamera.RectPosition.y / Screen.height;


        this.Camera.rect = new Rect(
            new Vector2(cx, cy),
            new Vector2(sx, sy)
        );
    }

    void OnDestroy()
    {
        if(m_meshesCache != null)
        {
            m_meshesCache.Refreshing -= OnRefresh;
            DestroyMeshesCache();
        }
        

        if (Camera != null)
        {
            RemoveCommandBuffer();
        }
    }

    /// <summary>
    /// Destroys the cache only when m_destroyMeshesCache is true; otherwise the cache is left
    /// alone.
    /// </summary>
    private void DestroyMeshesCache()
    {

        if (m_destroyMeshesCache && m_meshesCache != null)
        {
            m_meshesCache.Destroy();
            m_meshesCache = null;
        }
    }

    private void OnRefresh()
    {
        RefreshCommandBuffer();
    }

    /// <summary>
    /// Does nothing if a buffer already exists or no camera is set.
    /// </summary>
    private void CreateCommandBuffer()
    {
        if (m_commandBuffer != null || Camera == null)
        {
            return;
        }

        m_commandBuffer = new CommandBuffer();
        m_commandBuffer.name = "[Editor3D HandleGrapchic]" + string.Format(":{0}", m_cameraEvent);
        Camera.AddCommandBuffer(m_cameraEvent, m_commandBuffer);
    }

    private void RemoveCommandBuffer()
    {
        if (m_commandBuffer == null)
        {
            return;
        }

        Camera.RemoveCommandBuffer(m_cameraEvent, m_commandBuffer);
        m_commandBuffer = null;
    }

    /// <summary>
    /// Rebuilds the draw list on every call. The own buffer is cleared first, while an override
    /// buffer is appended to as is. Batches without a material are logged and skipped.
    /// </summary>
    public void RefreshCommandBuffer()
    {
        if (Camera == null)
        {
            return;
        }

        CommandBuffer buffer;
        if (m_commandBufferOverride == null)
        {
            if (m_commandBuffer == null)
            {
                return;
            }

            m_commandBuffer.Clear();

            // After image effects, depth is cleared but color is kept, so the handle draws over
            // the finished image.
            if (m_cameraEvent == CameraEvent.AfterImageEffects || m_cameraEvent == CameraEvent.AfterImageEffectsOpaque)
            {
                m_commandBuffer.ClearRenderTarget(true, false, Color.black);
            }

            buffer = m_commandBuffer;
        }
        else
        {
            buffer = m_commandBufferOverride;
        }

        if (m_meshesCache != null)
        {
            IList<RenderMeshesBatch> batches = m_meshesCache.Batches;
            for (int i = 0; i < batches.Count; ++i)
            {
                RenderMeshesBatch batch = batches[i];
                if (batch.Material == null)
                {
                    Debug.LogError("NOT Material");
                    continue;
                }
                // An instanced material gets one DrawMeshInstanced per submesh for all matrices.
                // Otherwise there is one DrawMesh per matrix per submesh. A shader pass of -1
                // draws all passes.
                if (batch.Material.enableInstancing)
                {
                    for (int si = 0; si < batch.Mesh.subMeshCount; ++si)
                    {
                        if (batch.Mesh != null)
                        {
                            buffer.DrawMeshInstanced(batch.Mesh, si, batch.Material, -1, batch.Matrices, batch.Matrices.Length);
                        }
                    }
                }
                else
                {
                    Matrix4x4[] matrices = batch.Matrices;
                    for (int m = 0; m < matrices.Length; ++m)
                    {
                        for (int si = 0; si < batch.Mesh.subMeshCount; ++si)
                        {
                            if (batch.Mesh != null)
                            {
                                buffer.DrawMesh(batch.Mesh, matrices[m], batch.Material, si, -1);
                            }
                        }
                    }
                }
            }
        }
    }
}
