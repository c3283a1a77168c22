// Stand-in for Unity's engine (UnityEngine.Material): the shader, the named properties and the keywords
// the code sets and reads. Nothing is drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        Dictionary<string, Vector4> m_Vectors = new Dictionary<string, Vector4>();
        Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        List<string> m_Keywords = new List<string>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = "";
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            enableInstancing = source.enableInstancing;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        public bool enableInstancing { get; set; }

        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        public string[] shaderKeywords
        {
            get => m_Keywords.ToArray();
            set => m_Keywords = (value ?? new string[0]).Distinct().ToList();
        }

        /// <summary>True once the property has been given a value on this material (or the one it was copied from).</summary>
        public bool HasProperty(string name)
            => m_Floats.ContainsKey(name) || m_Colors.ContainsKey(name) || m_Vectors.ContainsKey(name) || m_Textures.ContainsKey(name);

        public void SetFloat(string name, float value) => m_Floats[name] = value;
        public float GetFloat(string name) => m_Floats.TryGetValue(name, out var v) ? v : 0f;
        public void SetInt(string name, int value) => m_Floats[name] = value;
        public void SetColor(string name, Color value) => m_Colors[name] = value;
        public Color GetColor(string name) => m_Colors.TryGetValue(name, out var v) ? v : (m_Vectors.TryGetValue(name, out var w) ? (Color)w : default(Color));
        public void SetVector(string name, Vector4 value) => m_Vectors[name] = value;
        public void SetTexture(string name, Texture value) => m_Textures[name] = value;
        public Texture GetTexture(string name) => m_Textures.TryGetValue(name, out var v) ? v : null;

        /// <summary>Takes over the other material's property values and keywords; the shader stays.</summary>
        public void CopyPropertiesFromMaterial(Material mat)
        {
            m_Floats = new Dictionary<string, float>(mat.m_Floats);
            m_Colors = new Dictionary<string, Color>(mat.m_Colors);
            m_Vectors = new Dictionary<string, Vector4>(mat.m_Vectors);
            m_Textures = new Dictionary<string, Texture>(mat.m_Textures);
            m_Keywords = new List<string>(mat.m_Keywords);
        }

        /// <summary>Activates the pass for immediate drawing (GL); true when the pass exists.</summary>
        public bool SetPass(int pass) => shader != null && pass == 0;
    }
}
