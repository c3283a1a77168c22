// Stand-in for TextMeshPro's TMPro.TMP_FontAsset: a font asset made from a Font, with its atlas textures and material; no glyph is rasterised.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.TextCore.LowLevel;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        public Material material;

        public Texture2D[] atlasTextures { get; set; }

        public Texture2D atlas { get; set; }

        public List<TMP_FontAsset> fallbackFontAssetTable { get; set; } = new List<TMP_FontAsset>();

        // The Font the asset was made from.
        public Font sourceFontFile { get; private set; }

        public static TMP_FontAsset CreateFontAsset(Font font)
        {
            return CreateFontAsset(font, 90, 9, GlyphRenderMode.SDFAA, 1024, 1024, AtlasPopulationMode.Dynamic, true);
        }

        // One empty atlas of the given size, and a distance-field material showing it.
        public static TMP_FontAsset CreateFontAsset(Font font, int samplingPointSize, int atlasPadding, GlyphRenderMode renderMode, int atlasWidth, int atlasHeight, AtlasPopulationMode atlasPopulationMode, bool enableMultiAtlasSupport)
        {
            var asset = CreateInstance<TMP_FontAsset>();
            asset.name = font != null ? font.name + " SDF" : "SDF";
            asset.sourceFontFile = font;
            var texture = new Texture2D(atlasWidth, atlasHeight, TextureFormat.Alpha8, false) { name = asset.name + " Atlas" };
            asset.atlasTextures = new[] { texture };
            asset.atlas = texture;
            asset.material = new Material(Shader.Find("TextMeshPro/Distance Field")) { name = asset.name + " Material", mainTexture = texture };
            return asset;
        }
    }
}
