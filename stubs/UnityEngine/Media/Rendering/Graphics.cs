// Stand-in for Unity's engine (UnityEngine.Graphics): Blit copies the source's pixels into the target,
// scaled by nearest sample; the material's shader is not run.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest)
        {
            // Without a target Unity draws to the screen, which nobody shows here.
            if (dest == null || source == null || dest.width == 0 || dest.height == 0)
                return;
            int sw = source.width, sh = source.height;
            if (sw == 0 || sh == 0)
            {
                dest.Fill(default(Color));
                return;
            }
            var tex = source as Texture2D;
            var rt = source as RenderTexture;
            var pixels = tex?.RawPixels;
            dest.CopyFrom((x, y) =>
            {
                int sx = x * sw / dest.width, sy = y * sh / dest.height;
                if (pixels != null) return pixels[sy * sw + sx];
                return rt != null ? rt.GetPixel(sx, sy) : default(Color);
            });
        }

        public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest);
    }
}
