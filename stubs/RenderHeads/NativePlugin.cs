// Stand-in for RenderHeads.Media.AVProMovieCapture's NativePlugin, the native encoder. Plain: it keeps which
// capture handles are open; the texture and audio sent to it are not encoded and no file is written.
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

        private static readonly HashSet<int> sessions = new HashSet<int>();
        private static int nextHandle;

        internal static int Open()
        {
            var handle = nextHandle++;
            sessions.Add(handle);
            return handle;
        }

        internal static void Close(int handle)
        {
            sessions.Remove(handle);
        }

        internal static bool IsOpen(int handle)
        {
            return sessions.Contains(handle);
        }

        /// <summary>The frames would be read from this texture; nothing is encoded here.</summary>
        public static void SetTexturePointer(int handle, IntPtr texture)
        {
        }

        /// <summary>The samples would be encoded into the file's sound; nothing is encoded here.</summary>
        public static void EncodeAudio(int handle, IntPtr data, uint length)
        {
        }
    }
}
