// Stand-in for AssimpNet's Material: named values (colours, floats, texture slots); each HasX tells
// whether the file gave X.
using System.Collections.Generic;
using System.Linq;

namespace Assimp
{
    public class Material
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// Name is kept outside the value table, so GetAllProperties never lists it. In AssimpNet
        /// the name is the "?mat.name" property and is listed with the rest.
        /// </summary>
        public string Name { get; set; } = "";

        public Color4D ColorDiffuse => Get<Color4D>(nameof(ColorDiffuse));
        public Color4D ColorAmbient => Get<Color4D>(nameof(ColorAmbient));
        public Color4D ColorSpecular => Get<Color4D>(nameof(ColorSpecular));
        public Color4D ColorEmissive => Get<Color4D>(nameof(ColorEmissive));
        public Color4D ColorTransparent => Get<Color4D>(nameof(ColorTransparent));
        public Color4D ColorReflective => Get<Color4D>(nameof(ColorReflective));
        public float Reflectivity => Get<float>(nameof(Reflectivity));
        public float BumpScaling => Get<float>(nameof(BumpScaling));
        public float Shininess => Get<float>(nameof(Shininess));
        public float ShininessStrength => Get<float>(nameof(ShininessStrength));
        public TextureSlot TextureDiffuse => Get<TextureSlot>(nameof(TextureDiffuse));
        public TextureSlot TextureSpecular => Get<TextureSlot>(nameof(TextureSpecular));
        public TextureSlot TextureAmbient => Get<TextureSlot>(nameof(TextureAmbient));
        public TextureSlot TextureEmissive => Get<TextureSlot>(nameof(TextureEmissive));
        public TextureSlot TextureHeight => Get<TextureSlot>(nameof(TextureHeight));
        public TextureSlot TextureNormal => Get<TextureSlot>(nameof(TextureNormal));
        public TextureSlot TextureOpacity => Get<TextureSlot>(nameof(TextureOpacity));
        public TextureSlot TextureDisplacement => Get<TextureSlot>(nameof(TextureDisplacement));
        public TextureSlot TextureLightMap => Get<TextureSlot>(nameof(TextureLightMap));
        public TextureSlot TextureReflection => Get<TextureSlot>(nameof(TextureReflection));

        public bool HasColorDiffuse => values.ContainsKey(nameof(ColorDiffuse));
        public bool HasColorAmbient => values.ContainsKey(nameof(ColorAmbient));
        public bool HasColorSpecular => values.ContainsKey(nameof(ColorSpecular));
        public bool HasColorEmissive => values.ContainsKey(nameof(ColorEmissive));
        public bool HasColorTransparent => values.ContainsKey(nameof(ColorTransparent));
        public bool HasColorReflective => values.ContainsKey(nameof(ColorReflective));
        public bool HasReflectivity => values.ContainsKey(nameof(Reflectivity));
        public bool HasBumpScaling => values.ContainsKey(nameof(BumpScaling));
        public bool HasShininess => values.ContainsKey(nameof(Shininess));
        public bool HasShininessStrength => values.ContainsKey(nameof(ShininessStrength));
        public bool HasTextureDiffuse => values.ContainsKey(nameof(TextureDiffuse));
        public bool HasTextureSpecular => values.ContainsKey(nameof(TextureSpecular));
        public bool HasTextureAmbient => values.ContainsKey(nameof(TextureAmbient));
        public bool HasTextureEmissive => values.ContainsKey(nameof(TextureEmissive));
        public bool HasTextureHeight => values.ContainsKey(nameof(TextureHeight));
        public bool HasTextureNormal => values.ContainsKey(nameof(TextureNormal));
        public bool HasTextureOpacity => values.ContainsKey(nameof(TextureOpacity));
        public bool HasTextureDisplacement => values.ContainsKey(nameof(TextureDisplacement));
        public bool HasTextureLightMap => values.ContainsKey(nameof(TextureLightMap));
        public bool HasTextureReflection => values.ContainsKey(nameof(TextureReflection));

        internal void Set(string name, object value)
        {
            values[name] = value;
        }

        public TextureSlot[] GetAllMaterialTextures()
        {
            return values.Values.OfType<TextureSlot>().ToArray();
        }

        /// <summary>Every value the material holds, textures included (their TextureType is not None),
        /// named by Assimp's material keys ("$clr.diffuse", "$mat.shininess", "$tex.file"), as AssimpNet names them.</summary>
        public MaterialProperty[] GetAllProperties()
        {
            // Each property built here gets only a name and types, with no value set. AssimpNet's
            // properties carry the stored data as well.
            return values.Select(kv => new MaterialProperty
            {
                Name = kv.Value is TextureSlot ? "$tex.file" : AssimpKey(kv.Key),
                PropertyType = kv.Value is TextureSlot ? PropertyType.String : PropertyType.Float,
                TextureType = kv.Value is TextureSlot slot ? slot.TextureType : TextureType.None,
            }).ToArray();
        }

        private static string AssimpKey(string name)
        {
            switch (name)
            {
                case nameof(ShininessStrength): return "$mat.shinpercent";
                case nameof(Reflectivity): return "$mat.reflectivity";
                case nameof(BumpScaling): return "$mat.bumpscaling";
                case nameof(Shininess): return "$mat.shininess";
                default: return "$clr." + name.Substring("Color".Length).ToLowerInvariant();
            }
        }

        private T Get<T>(string name)
        {
            return values.TryGetValue(name, out var v) ? (T)v : default(T);
        }
    }
}
