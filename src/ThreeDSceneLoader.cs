/*
 * Declares an abstract loader for additive static scenes and the camera-group editor that drives
 * flag previews. CamerasGroupEditor is a lazily created singleton. The editor panel registers
 * itself through SetGUIRoot; after that, Rev_On and Rev_Off show or hide its buttons and
 * container, and UpdateTemproryTex can render previews. Rendering uses an EditorCameraBehaviour on
 * the panel, which owns a hidden preview camera that copies its settings from the main camera.
 */
using System.Collections;
using System.Collections.Generic;
using TalbevikCor.Unity.Common;
using UnityEngine;

public abstract class ThreeDSceneLoader
{
    public abstract IEnumerator loadAdditveStaticSceneAsync(string file, VisionStaticObject root, string stageName = "");
}

public class CamerasGroupEditor : editorbase
{
    static CamerasGroupEditor m_SingltInstance;

    internal static CamerasGroupEditor SingltInstance 
    {
        get 
        {
            if (m_SingltInstance == null)
            {
                m_SingltInstance = new CamerasGroupEditor();
                
                
            }
            return m_SingltInstance;
        }
    }

    private CamerasGroupEditorBehaviour uiRoot;

    private EditorCameraBehaviour uiObj;

    /// <summary>
    /// Unlike SingltInstance, this does not create the singleton and gives null when none exists
    /// yet.
    /// </summary>
    internal static CamerasGroupEditorBehaviour UIRoot => m_SingltInstance?.uiRoot;



    internal void SetGUIRoot(CamerasGroupEditorBehaviour component)
    {
        uiRoot = component;
        // Initialising the camera behaviour here means the preview camera exists before any
        // preview is requested.
        uiObj = uiRoot.gameObject.RawComponent<EditorCameraBehaviour>();
        uiObj.Init();
        
    }

    internal void ChangeToRoaming()
    {
        Timeline_Camera.SetCurrentActiveModuleState(CameraFlag.Roaming);

    }

    internal void ChangeToFlash()
    {
        Timeline_Camera.SetCurrentActiveModuleState(CameraFlag.Flash);
    }

    internal void ApplyCurrentCameraData()
    {
       Timeline_Camera.SendApply();
    }


    internal static void Bind(params object[] objects)
    {
        
    }

    /// <summary>
    /// Rev_Off and Rev_On use uiRoot directly, so SetGUIRoot must have run first.
    /// </summary>
    internal static void Rev_Off()
    {
        SingltInstance.uiRoot.SetButtonsVisible(false);
        SingltInstance.uiRoot.ClearUI();
    }
    internal static void Rev_On()
    {
       
        SingltInstance.uiRoot.SetButtonsVisible(true);
        SingltInstance.uiRoot.TraceActiveModule();
    }

    internal static void UpdateTemproryTex(RenderTexture mrt, Timeline_Camera.FlagsDetail flag)
    {
        // Nothing renders while no preview camera is set.
        if (!SingltInstance?.uiObj.targetCamera)
            return;
        SingltInstance.uiObj.ReConfigurate();
        var camera = SingltInstance.uiObj.targetCamera;
        camera.gameObject.SetActive(true);
        // ReConfigurate has just set the camera's target to tmp_RT. That target is swapped for the
        // caller's texture for one manual render and then put back, so the panel's display keeps
        // its own texture. The camera is active only around this render.
        var lastRT = camera.targetTexture;
        camera.targetTexture = mrt;
      var trans=  camera.transform;
        trans.position = flag.position;
        trans.rotation = flag.rotation;
        camera.Render();
        camera.targetTexture = lastRT;
        camera.gameObject.SetActive(false);
    }

    internal class EditorCameraBehaviour : MonoBehaviour
    {
        private Skybox targetSky;
        private Skybox skybox;

        private RenderTexture tmp_RT;

        public Camera targetCamera;
        public Camera contributeCamera;
        public UnityEngine.UI.RawImage targetDisplay;

        public void Init()
        {
            checkFields();
        }

        /// <summary>
        /// Fills only unset references: the main camera as the settings source, a newly created
        /// preview camera, and the first child RawImage as the display.
        /// </summary>
        private void checkFields()
        {
            if (contributeCamera == null)
            {
                contributeCamera = Camera.main;
            }
            if (targetCamera == null)
            {
                targetCamera = CreateCamera();
            }
            if (targetDisplay == null)
            {
                targetDisplay = GetComponentInChildren<UnityEngine.UI.RawImage>();
            }
            ReConfigurate();

        }

        internal void ReConfigurate()
        {
            if (contributeCamera)
            {
                targetCamera.fieldOfView = contributeCamera.fieldOfView;
                targetCamera.clearFlags = contributeCamera.clearFlags;
                // Clears bit 11 (2048 = 1 << 11), so layer 11 is left out of the preview.
                targetCamera.cullingMask = contributeCamera.cullingMask & ~2048;
                targetSky = contributeCamera.GetComponent<Skybox>();
            }
            skybox.material = targetSky?.material;
            targetCamera.cameraType = CameraType.Preview;
            targetCamera.targetDisplay = 2;
            var rect = targetDisplay.rectTransform.rect.size;
            // Each call frees the previous temporary texture and takes a new one sized to the
            // display rect, so the size follows the panel.
            if (tmp_RT != null)
                RenderTexture.ReleaseTemporary(tmp_RT);
            tmp_RT = RenderTexture.GetTemporary((int)rect.x, (int)rect.y);
            targetCamera.targetTexture = tmp_RT;
            targetDisplay.texture = tmp_RT;
        }

        private Camera CreateCamera()
        {
            GameObject cameraHost = new GameObject("[FlagPreviewCamera]");
            Camera vcam = cameraHost.AddComponent<Camera>();
            // The Skybox kept here receives the main camera's skybox material in ReConfigurate.
            skybox = cameraHost.AddComponent<Skybox>();

            return vcam;
        }
    }

}
