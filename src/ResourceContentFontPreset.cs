/*
 * Holds a copy of a TextMesh Pro font material, with its shader keywords joined into a tag string,
 * and applies it to new font assets. CombineWith builds a font asset from a Font, gives it the
 * preset's shader, properties and keywords, and restores the font's own atlas textures.
 */
using System.Text;
using TMPro;
using UnityEngine;

public class ResourceContentFontPreset : ResourceContent
{
    public Material originMaterial;

    internal FontMaterialInfo Info;

    public string FileSHA1;

    public ResourceContentFontPreset(Material mat)
    {
        // Keywords are set explicitly on the copy so the preset keeps the source material's
        // keyword set.
        this.originMaterial = new Material(mat) { shaderKeywords = mat.shaderKeywords };
        Info.tags = GetString(mat.shaderKeywords);
    }

    public ResourceContentFontPreset(Material mat, Texture2D texture) : this(mat)
    {
        this.PreviewImage = texture;
        Info.tags = GetString(mat.shaderKeywords);
    }

    public Texture PreviewImage { get; internal set; }

    /// <summary>
    /// Joins keywords with commas and no trailing comma, so A and B become "A,B".
    /// </summary>
    private string GetString(string[] shaderKeywords)
    {
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < shaderKeywords.Length; i++)
        {
            sb.Append(shaderKeywords[i]);
            if (i != shaderKeywords.Length - 1)
            {
                sb.Append(',');
            }
        }

        return sb.ToString();
    }

    public TMP_FontAsset CreateFrom(Font font)
    {
        return CombineWith(font, this.originMaterial);
    }

    public static TMP_FontAsset CombineWith(Font font, Material originMaterial)
    {
        TMP_FontAsset fontAsset = VisionFontCenter.CreateFont(font);

        // The atlas textures are saved first because copying every property from the origin
        // material would replace the material's texture with the origin's.
        var textures = fontAsset.atlasTextures;
        fontAsset.material.shader = originMaterial.shader;
        fontAsset.material.CopyPropertiesFromMaterial(originMaterial);

        //专门为里面的描边和ScaleRatioA之类的名字进行适配
        fontAsset.material.shaderKeywords = originMaterial.shaderKeywords;

        fontAsset.atlasTextures = textures;
        fontAsset.material.mainTexture = (fontAsset.atlas = textures[0]);

        return fontAsset;
    }
}
