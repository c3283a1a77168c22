// Stand-in for AssimpNet (namespace Assimp): the enums the callers name.
using System;

namespace Assimp
{
    [Flags]
    public enum SceneFlags
    {
        None = 0,
        Incomplete = 1,
    }

    public enum BlendMode
    {
        Default = 0,
        Additive = 1,
    }

    public enum ShadingMode
    {
        None = 0,
        Flat = 1,
        Gouraud = 2,
        Phong = 3,
    }

    public enum PropertyType
    {
        Float = 1,
        Double = 2,
        String = 3,
        Integer = 4,
        Buffer = 5,
    }

    /// <summary>
    /// Holds only two of AssimpNet's many texture types.
    /// </summary>
    public enum TextureType
    {
        None = 0,
        Diffuse = 1,
    }
}
