// Stand-in for RenderHeads.Media.AVProMovieCapture's UnityAudioCapture: keeps the samples Unity's audio
// filter hands it until a capture reads them (ReadData gives them in unmanaged memory, valid until the
// next read).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using UnityEngine;

namespace RenderHeads.Media.AVProMovieCapture
{
    public class UnityAudioCapture : MonoBehaviour
    {
        private readonly List<float> pending = new List<float>();
        private IntPtr lastRead = IntPtr.Zero;

        private void OnAudioFilterRead(float[] data, int channels)
        {
            lock (pending) pending.AddRange(data);
        }

        public IntPtr ReadData(out int length)
        {
            lock (pending)
            {
                if (lastRead != IntPtr.Zero) Marshal.FreeHGlobal(lastRead);
                lastRead = IntPtr.Zero;
                length = pending.Count;
                if (length == 0) return IntPtr.Zero;
                lastRead = Marshal.AllocHGlobal(length * sizeof(float));
                Marshal.Copy(pending.ToArray(), 0, lastRead, length);
                pending.Clear();
                return lastRead;
            }
        }
    }
}
