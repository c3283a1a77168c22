// Stand-in for RenderHeads.Media.AVProMovieCapture's NativePlugin, the native encoder. It keeps which
// capture handles are open; the texture and audio sent to it are not read (nothing is drawn): a finished
// capture's frames are written as blank frames by ffmpeg (Managed/ffmpeg.exe, as the program runs it).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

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

        /// <summary>Encodes that many blank frames of that size into the file (H.264), at that frame rate.</summary>
        internal static void Encode(string file, int width, int height, int fps, uint frames)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            var ffmpeg = new ProcessStartInfo(new FileInfo("Managed/ffmpeg.exe").FullName, $"-y -v error -f rawvideo -pix_fmt rgba -s {width}x{height} -r {fps} -i - -c:v libx264 -preset ultrafast -pix_fmt yuv420p \"{file}\"")
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
            };
            using (Process p = Process.Start(ffmpeg))
            {
                var frame = new byte[width * height * 4];
                for (uint i = 0; i < frames; i++) p.StandardInput.BaseStream.Write(frame, 0, frame.Length);
                p.StandardInput.Close();
                p.WaitForExit();
            }
        }

        /// <summary>The samples would be encoded into the file's sound; nothing is encoded here.</summary>
        public static void EncodeAudio(int handle, IntPtr data, uint length)
        {
        }
    }
}
