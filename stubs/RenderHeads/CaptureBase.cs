// Stand-in for RenderHeads.Media.AVProMovieCapture's CaptureBase, a video capture component. Plain: it
// keeps the settings the code sets and the capture state (prepared, capturing, paused, frame timing, the
// file name it writes); nothing is drawn, so at the end of a capture NativePlugin encodes the frames it was
// handed as blank frames of the capture's size into that file. A non-realtime capture sets
// Time.captureFramerate to its frame rate while it runs, as the asset does.
using System;
using System.IO;
using UnityEngine;

namespace RenderHeads.Media.AVProMovieCapture
{
    public class CaptureBase : MonoBehaviour
    {
        public enum Resolution
        {
            _3840x2160,
            _2560x1440,
            _1920x1080,
            _1280x720,
            _768x576,
            Custom,
        }

        public enum FrameRate
        {
            _25fps = 25,
        }

        public Resolution _renderResolution = Resolution.Custom;
        public Vector2 _renderSize = new Vector2(1280, 720);
        public int _renderAntiAliasing = -1;
        public FrameRate _frameRate = FrameRate._25fps;
        public bool _isRealTime = true;
        public string _autoFilenameExtension = "mp4";
        public bool _useMediaFoundationH264;
        public bool _useMotionBlur;
        public bool _useWaitForEndOfFrame = true;
        public bool _supportTextureRecreate;

        protected bool _capturing;
        protected bool _paused;
        protected int _handle = -1;
        protected MotionBlur _motionBlur;
        protected Camera[] _motionBlurCameras;
        protected UnityAudioCapture _audioCapture;
        protected NativePlugin.PixelFormat _pixelFormat = NativePlugin.PixelFormat.RGBA32;
        protected bool _isTopDown = true;
        protected WaitForEndOfFrame _waitForEndOfFrame;
        protected int _targetWidth;
        protected int _targetHeight;
        protected string _filePath;
        private float _timeSinceLastFrame;
        private int _framesOutput;

        public string LastFilePath { get; private set; }

        // frames handed to the encoder since the capture started; kept after it stops
        public uint NumEncodedFrames { get; private set; }

        public virtual void Start()
        {
            _waitForEndOfFrame = new WaitForEndOfFrame();
        }

        protected virtual void Update()
        {
            UpdateFrame();
        }

        /// <summary>The base's own per-frame work: a paused or stopped capture lets its frame timer rest.</summary>
        public virtual void UpdateFrame()
        {
            if (!_capturing || _paused) _timeSinceLastFrame = 0f;
        }

        public bool IsCapturing()
        {
            return _capturing;
        }

        /// <summary>Opens an encoder session for the file named by GenerateFilename; false while capturing.</summary>
        public virtual bool PrepareCapture()
        {
            if (_capturing) return false;
            if (_handle < 0) _handle = NativePlugin.Open();
            return true;
        }

        public virtual void UnprepareCapture()
        {
            if (_handle >= 0)
            {
                NativePlugin.Close(_handle);
                _handle = -1;
            }
        }

        public bool StartCapture()
        {
            if (_capturing) return false;
            if (_handle < 0 && !PrepareCapture()) return false;
            _capturing = true;
            _paused = false;
            _timeSinceLastFrame = 0f;
            _framesOutput = 0;
            NumEncodedFrames = 0;
            LastFilePath = _filePath;
            if (!_isRealTime) Time.captureFramerate = (int)_frameRate;
            return true;
        }

        public void StopCapture(bool skipPendingFrames = false)
        {
            if (_capturing && NumEncodedFrames > 0) NativePlugin.Encode(LastFilePath, _targetWidth, _targetHeight, (int)_frameRate, NumEncodedFrames);
            if (_capturing && !_isRealTime) Time.captureFramerate = 0;
            _capturing = false;
            _paused = false;
            UnprepareCapture();
        }

        public virtual Texture GetPreviewTexture()
        {
            return null;
        }

        public virtual void OnDestroy()
        {
            if (_capturing) StopCapture();
            UnprepareCapture();
        }

        protected bool IsUsingMotionBlur()
        {
            return _useMotionBlur && _motionBlur != null;
        }

        protected bool IsRecordingUnityAudio()
        {
            return _audioCapture != null && _isRealTime;
        }

        private float FrameInterval => 1f / (int)_frameRate;

        protected void TickFrameTimer()
        {
            _timeSinceLastFrame += Time.deltaTime;
        }

        /// <summary>Realtime: a frame is due once a frame interval has passed; otherwise every frame is output.</summary>
        protected bool CanOutputFrame()
        {
            return !_isRealTime || _timeSinceLastFrame >= FrameInterval;
        }

        protected void RenormTimer()
        {
            if (_timeSinceLastFrame >= FrameInterval) _timeSinceLastFrame -= FrameInterval;
        }

        protected void UpdateFPS()
        {
            _framesOutput++;
        }

        protected void RenderThreadEvent(NativePlugin.PluginEvent pluginEvent)
        {
            if (NativePlugin.IsOpen(_handle) && pluginEvent == NativePlugin.PluginEvent.CaptureFrameBuffer)
            {
                NumEncodedFrames++;
            }
        }

        /// <summary>The samples a camera renders with: its target texture's, else 1 (no quality-level MSAA here).</summary>
        protected static int GetCameraAntiAliasingLevel(Camera camera)
        {
            return camera != null && camera.targetTexture != null ? Mathf.Max(1, camera.targetTexture.antiAliasing) : 1;
        }

        protected void SelectRecordingResolution(int width, int height)
        {
            _targetWidth = width;
            _targetHeight = height;
        }

        /// <summary>Captures/&lt;product&gt;-&lt;date&gt;-&lt;w&gt;x&lt;h&gt;.&lt;ext&gt; under the persistent data folder.</summary>
        protected void GenerateFilename()
        {
            var name = Application.productName + "-" + DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + "-"
                + _targetWidth + "x" + _targetHeight + "." + _autoFilenameExtension;
            _filePath = Path.Combine(Application.persistentDataPath, "Captures", name);
        }
    }
}
