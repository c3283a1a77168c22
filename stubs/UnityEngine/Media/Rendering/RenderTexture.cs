// Stand-in for Unity's engine (UnityEngine.RenderTexture and its descriptor and enums): a render target
// that keeps a pixel buffer, which cameras clear, Graphics.Blit fills and Texture2D.ReadPixels reads.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        /// <summary>
        /// Textures given back stay here until a GetTemporary call with an equal descriptor takes
        /// one. Unity instead frees pooled textures that are left unused for a few frames.
        /// </summary>
        static readonly List<RenderTexture> s_FreeTemporaries = new List<RenderTexture>();

        /// <summary>
        /// The pixels are float colours whatever colorFormat says, so nothing is rounded to 8-bit
        /// or half-float channels as a GPU target of that format would be.
        /// </summary>
        Color[] m_Pixels;
        GCHandle m_Pin;
        RenderTextureDescriptor m_Desc;

        public RenderTexture(RenderTextureDescriptor desc)
        {
            m_Desc = desc;
        }

        /// <summary>The target that ReadPixels reads and a camera without targetTexture stands for.</summary>
        public static RenderTexture active { get; set; }

        public override int width { get => m_Desc.width; set { m_Desc.width = value; Release(); } }
        public override int height { get => m_Desc.height; set { m_Desc.height = value; Release(); } }
        public int antiAliasing { get => m_Desc.msaaSamples; set => m_Desc.msaaSamples = value; }
        public bool useMipMap { get => m_Desc.useMipMap; set => m_Desc.useMipMap = value; }
        public bool autoGenerateMips { get => m_Desc.autoGenerateMips; set => m_Desc.autoGenerateMips = value; }
        public bool useDynamicScale { get => m_Desc.useDynamicScale; set => m_Desc.useDynamicScale = value; }
        public Rendering.TextureDimension dimension { get => m_Desc.dimension; set => m_Desc.dimension = value; }
        public bool isPowerOfTwo { get; set; }

        /// <summary>
        /// The result is always true here, even for zero or negative sizes, which give an empty
        /// buffer. Unity's Create returns false when the texture could not be made.
        /// </summary>
        public bool Create()
        {
            if (m_Pixels == null)
                m_Pixels = new Color[Math.Max(0, width) * Math.Max(0, height)];
            return true;
        }

        public void Release()
        {
            if (m_Pin.IsAllocated)
                m_Pin.Free();
            m_Pixels = null;
        }

        /// <summary>The contents become undefined; here they are cleared.</summary>
        public void DiscardContents()
        {
            if (m_Pixels != null)
                Array.Clear(m_Pixels, 0, m_Pixels.Length);
        }

        /// <summary>The address of the pixel buffer (pinned until Release), which stands for the GPU texture.</summary>
        public IntPtr GetNativeTexturePtr()
        {
            Create();
            if (!m_Pin.IsAllocated)
                m_Pin = GCHandle.Alloc(m_Pixels, GCHandleType.Pinned);
            return m_Pin.AddrOfPinnedObject();
        }

        internal Color GetPixel(int x, int y)
        {
            Create();
            return m_Pixels[y * width + x];
        }

        internal void Fill(Color c)
        {
            Create();
            for (int i = 0; i < m_Pixels.Length; i++)
                m_Pixels[i] = c;
        }

        internal void CopyFrom(Func<int, int, Color> source)
        {
            Create();
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    m_Pixels[y * width + x] = source(x, y);
        }

        public static RenderTexture GetTemporary(RenderTextureDescriptor desc)
        {
            lock (s_FreeTemporaries)
            {
                int i = s_FreeTemporaries.FindIndex(rt => rt.m_Desc.Equals(desc));
                if (i >= 0)
                {
                    var reused = s_FreeTemporaries[i];
                    s_FreeTemporaries.RemoveAt(i);
                    return reused;
                }
            }
            var created = new RenderTexture(desc) { name = "TempBuffer " + desc.width + "x" + desc.height };
            created.Create();
            return created;
        }

        public static RenderTexture GetTemporary(int width, int height, int depthBuffer = 0, RenderTextureFormat format = RenderTextureFormat.Default,
            RenderTextureReadWrite readWrite = RenderTextureReadWrite.Default, int antiAliasing = 1,
            RenderTextureMemoryless memorylessMode = RenderTextureMemoryless.None, VRTextureUsage vrUsage = VRTextureUsage.None, bool useDynamicScale = false)
        {
            return GetTemporary(new RenderTextureDescriptor(width, height, format, depthBuffer)
            {
                sRGB = readWrite == RenderTextureReadWrite.sRGB,
                msaaSamples = antiAliasing,
                memoryless = memorylessMode,
                vrUsage = vrUsage,
                useDynamicScale = useDynamicScale
            });
        }

        /// <summary>Gives the texture back to the pool, where GetTemporary with the same description finds it.</summary>
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null)
                return;
            lock (s_FreeTemporaries)
            {
                if (!s_FreeTemporaries.Contains(temp))
                    s_FreeTemporaries.Add(temp);
            }
        }
    }

    public struct RenderTextureDescriptor
    {
        public RenderTextureDescriptor(int width, int height, RenderTextureFormat colorFormat = RenderTextureFormat.Default, int depthBufferBits = 0) : this()
        {
            this.width = width;
            this.height = height;
            this.colorFormat = colorFormat;
            this.depthBufferBits = depthBufferBits;
            msaaSamples = 1;
            dimension = Rendering.TextureDimension.Tex2D;
            autoGenerateMips = true;
        }

        public int width { get; set; }
        public int height { get; set; }
        public int msaaSamples { get; set; }
        public RenderTextureFormat colorFormat { get; set; }
        public int depthBufferBits { get; set; }
        public Rendering.TextureDimension dimension { get; set; }
        public bool sRGB { get; set; }
        public bool useMipMap { get; set; }
        public bool autoGenerateMips { get; set; }
        public bool useDynamicScale { get; set; }
        public RenderTextureMemoryless memoryless { get; set; }
        public VRTextureUsage vrUsage { get; set; }
        public Rendering.ShadowSamplingMode shadowSamplingMode { get; set; }
    }

    public enum RenderTextureFormat
    {
        ARGB32 = 0,
        Depth = 1,
        ARGBHalf = 2,
        Default = 7,
        ARGB64 = 10,
        ARGBFloat = 11
    }

    public enum RenderTextureReadWrite
    {
        Default = 0,
        Linear = 1,
        sRGB = 2
    }

    [Flags]
    public enum RenderTextureMemoryless
    {
        None = 0,
        Color = 1,
        Depth = 2,
        MSAA = 4
    }

    public enum VRTextureUsage
    {
        None = 0,
        OneEye = 1,
        TwoEyes = 2
    }
}
