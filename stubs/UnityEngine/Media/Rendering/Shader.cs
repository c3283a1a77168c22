// Stand-in for Unity's engine (UnityEngine.Shader): a named shader; no program is compiled.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_Shaders = new Dictionary<string, Shader>();

        Shader(string name)
        {
            this.name = name;
        }

        /// <summary>The shader of that name: every shader the code names counts as included in the build.</summary>
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;
            lock (s_Shaders)
            {
                if (!s_Shaders.TryGetValue(name, out var shader) || shader == null)
                    s_Shaders[name] = shader = new Shader(name);
                return shader;
            }
        }
    }
}
