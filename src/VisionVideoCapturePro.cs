/*
 * Capture component that renders a list of cameras into one temporary render texture and passes
 * its native pointer to the AVPro native encoder. PrepareCapture rejects Direct3D 9 and
 * non-emulated OpenGL, then creates the target at the render size with the first camera's
 * anti-aliasing or reuses the existing one. It also picks the recording resolution and the file
 * name. UpdateFrame runs Capture either at once or from an end-of-frame coroutine. Capture renders
 * the cameras or blits the motion-blur result, hands the frame and any Unity audio to the plugin,
 * and UnprepareCapture and OnDestroy clear the pointer and release the texture.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Component to capture from a list of cameras.
/// </summary>
[AddComponentMenu("Vision/Vision Video Capture Pro", 1)]
public class VisionVideoCapturePro : CaptureBase
{
    /// <summary>
    /// Rendered in array order into the same target; entry 0 also serves as the main camera for
    /// anti-aliasing and motion blur.
    /// </summary>
    [SerializeField]
    private RendererCamera[] _cameras;
    /// <summary>
    /// Native handle of _target, reset to zero whenever the texture is released.
    /// </summary>
    private IntPtr _targetNativePointer = IntPtr.Zero;
    private RenderTexture _target;

    /// <summary>
    /// True when no capture is running; state is then empty, otherwise it holds a "render not
    /// finished" message.
    /// </summary>
    public bool CheckCaptureState(out string state)
    {
        bool isfree;
        CheckState(out isfree, out state);
        return isfree;
    }

    public void CheckState(out bool isfree, out string state)
    {
        isfree = !IsCapturing();
        state = isfree ? "" : "渲染任务未完成";
    }

    public override void Start()
    {
        base.Start();
    }

    public override void UpdateFrame()
    {
        if (_useWaitForEndOfFrame)
        {
            // Wait until the end of the current frame to ensure the game view is fully rendered before capturing
            if (_capturing && !_paused)
            {
                // One coroutine is started per frame while capturing and not paused, so the
                // capture runs after the frame has fully rendered.
                StartCoroutine(FinalRenderCapture());
            }
            base.UpdateFrame();
        }
        else
        {
            base.UpdateFrame();
            Capture();
        }
    }

    private IEnumerator FinalRenderCapture()
    {
        yield return _waitForEndOfFrame;
        Capture();
    }

    /// <summary>
    /// Outputs a frame only when capturing, not paused, the encoder handle is valid (≥ 0),
    /// CanOutputFrame allows it and, with motion blur, the accumulated frame is complete.
    /// </summary>
    private void Capture()
    {
        TickFrameTimer();
        if (_capturing && !_paused)
        {
            bool blocked = true;
            if (IsUsingMotionBlur())
            {
                blocked = _motionBlur.IsFrameAccumulated;
            }

            if (blocked && _handle >= 0)
            {
                if (CanOutputFrame())
                {
                    if (!IsUsingMotionBlur())
                    {
                        UpdateTexture();
                    }
                    else
                    {
                        // Contents are discarded before the blit because the whole texture is
                        // overwritten.
                        _target.DiscardContents();
                        Graphics.Blit(_motionBlur.FinalTexture, _target);
                    }

                    // NOTE: Fix for Metal deferred rendering path, we must re-request the native texture pointer
                    if (_supportTextureRecreate)
                    {
                        _targetNativePointer = _target.GetNativeTexturePtr();
                    }

                    // The pointer must be set before the render-thread event that reads the frame
                    // from it.
                    NativePlugin.SetTexturePointer(_handle, _targetNativePointer);
                    RenderThreadEvent(NativePlugin.PluginEvent.CaptureFrameBuffer);


                    if (IsRecordingUnityAudio())
                    {
                        int capturedSampleCount = 0;
                        // Audio is sent to the encoder only when at least one sample was read this
                        // frame.
                        System.IntPtr data = _audioCapture.ReadData(out capturedSampleCount);
                        if (capturedSampleCount > 0)
                        {
                            NativePlugin.EncodeAudio(_handle, data, (uint)capturedSampleCount);
                        }
                    }

                    UpdateFPS();
                }
            }
        }

        base.UpdateFrame();
        RenormTimer();
    }

    /// <summary>
    /// Each camera is temporarily drawn full-frame into the target: a camera with viewport (0.5, 0,
    /// 0.5, 1) fills the whole texture. Clear flags become Nothing unless they are Skybox, so later
    /// cameras draw over earlier ones. The viewport, target and flags are restored afterwards.
    /// </summary>
    private void UpdateTexture()
    {
        for (int cameraIndex = 0, camlen = _cameras.Length; cameraIndex < camlen; cameraIndex++)
        {
            Camera cam = _cameras[cameraIndex].camera;
            Rect rect = cam.rect;
            Rect newRect = new Rect(0f, 0f, 1f, 1f);

            CameraClearFlags flags = cam.clearFlags;
            if (cam.clearFlags != CameraClearFlags.Skybox)
                cam.clearFlags = CameraClearFlags.Nothing;

            cam.rect = newRect;
            RenderTexture prevTexture = cam.targetTexture;
            cam.targetTexture = _target;
            cam.Render();
            cam.targetTexture = prevTexture;
            cam.rect = rect;
            cam.clearFlags = flags;
        }
    }

    public override void UnprepareCapture()
    {
        // The native side loses the texture pointer before base teardown, and the texture is kept
        // for reuse by the next PrepareCapture.
        NativePlugin.SetTexturePointer(_handle, IntPtr.Zero);
        if (_target != null)
            _target.DiscardContents();
        base.UnprepareCapture();
    }

    public override Texture GetPreviewTexture()
    {
        return _target;
    }

    public override bool PrepareCapture()
    {
        // A second prepare while capturing is refused.
        if (_capturing)
        {
            return false;
        }

        if (SystemInfo.graphicsDeviceVersion.StartsWith("Direct3D 9"))
        {
            Debug.LogError("[AVProMovieCapture] Direct3D9 not yet supported, please use Direct3D11 instead.");
            return false;
        }
        if (SystemInfo.graphicsDeviceVersion.StartsWith("OpenGL") && !SystemInfo.graphicsDeviceVersion.Contains("emulated"))
        {
            Debug.LogError("[AVProMovieCapture] OpenGL not yet supported for CaptureFromCamera component, please use Direct3D11 instead. You may need to switch your build platform to Windows.");
            return false;
        }

        // Frames go to the encoder as RGBA32 with rows top-down.
        _pixelFormat = NativePlugin.PixelFormat.RGBA32;
        _isTopDown = true;

        // The render size is truncated to whole pixels.
        int width = (int)_renderSize.x;
        int height = (int)_renderSize.y;
        int antiAliasing = GetCameraAntiAliasingLevel(GetMainCamera());

        if (_target != null)
        {
            _target.DiscardContents();

            // If the texture dimensions or anti-aliasing don't match the ones requested, then recreated it
            if (_target.width != width || _target.height != height || _target.antiAliasing != antiAliasing)
            {
                _targetNativePointer = IntPtr.Zero;
                RenderTexture.ReleaseTemporary(_target);
                _target = null;
            }
        }
        if (_target == null)
        {
            // Allocated with a 24-bit depth buffer; its native pointer is cached right after
            // Create.
            _target = RenderTexture.GetTemporary(width, height, 24, RenderTextureFormat.Default, RenderTextureReadWrite.Default, antiAliasing);
            _target.name = "[AVProMovieCapture] Camera Target";
            _target.Create();
            _targetNativePointer = _target.GetNativeTexturePtr();
        }

        if (_useMotionBlur)
        {
            // Motion blur accumulates only the first camera.
            _motionBlurCameras = new Camera[1];
            _motionBlurCameras[0] = GetMainCamera();
        }

        SelectRecordingResolution(width, height);

        GenerateFilename();

        return base.PrepareCapture();
    }

    private Camera GetMainCamera()
    {


        if (_cameras != null && _cameras.Length > 0)
        {
            return _cameras[0].camera;
        }
        return null;
    }

    /// <summary>
    /// Releases the temporary texture and clears its cached pointer before base cleanup.
    /// </summary>
    public override void OnDestroy()
    {
        if (_target != null)
        {
            _targetNativePointer = IntPtr.Zero;
            RenderTexture.ReleaseTemporary(_target);
            _target = null;
        }

        base.OnDestroy();
    }
}
