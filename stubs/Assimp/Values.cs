// Stand-in for AssimpNet (namespace Assimp): the value types of an imported scene.
namespace Assimp
{
    public struct Vector3D
    {
        public float X;
        public float Y;
        public float Z;

        public Vector3D(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }

    public struct Color4D
    {
        public float R;
        public float G;
        public float B;
        public float A;

        public Color4D(float r, float g, float b, float a)
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }
    }

    /// <summary>One pixel of an uncompressed embedded texture, 0-255 a channel.</summary>
    public struct Texel
    {
        public byte B;
        public byte G;
        public byte R;
        public byte A;

        public static explicit operator Color4D(Texel texel)
        {
            return new Color4D(texel.R / 255f, texel.G / 255f, texel.B / 255f, texel.A / 255f);
        }
    }
}
