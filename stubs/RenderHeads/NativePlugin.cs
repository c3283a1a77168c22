// Stand-in for RenderHeads.Media.AVProMovieCapture's NativePlugin, the native encoder. Plain: for each
// capture handle it keeps the texture it was pointed at and counts the frames and audio samples sent;
// nothing is encoded and no file is written.
using System;
using System.Collections.Generic;

namespace RenderHeads.Media.AVProMovieCapture
{
    public static class NativePlugin
    {
        public enum PluginEvent
        {
            CaptureFrameBuffer = 0,
            FreeResources = 1,
        }

        public enum PixelFormat
        {
            RGBA32 = 0,
            BGRA32 = 1,
        }

        internal class Session
        {
            public IntPtr Texture;
            public int Frames;
            public long AudioSamples;
        }

        private static readonly Dictionary<int, Session> sessions = new Dictionary<int, Session>();
        private static int nextHandle;

        internal static int Open()
        {
            var handle = nextHandle++;
            sessions[handle] = new Session();
            return handle;
        }

        internal static void Close(int handle)
        {
            sessions.Remove(handle);
        }

        internal static Session Get(int handle)
        {
            return sessions.TryGetValue(handle, out var s) ? s : null;
        }

        public static void SetTexturePointer(int handle, IntPtr texture)
        {
            var s = Get(handle);
            if (s != null) s.Texture = texture;
        }

        public static void EncodeAudio(int handle, IntPtr data, uint length)
        {
            var s = Get(handle);
            if (s != null) s.AudioSamples += length;
        }
    }
}
