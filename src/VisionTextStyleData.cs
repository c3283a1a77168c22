/*
 * Serializable snapshot of a TextMeshPro material: the shader name plus a list of ShaderProperty
 * entries, later written as JSON. The constructor picks a collector by exact shader name. It
 * supports the desktop and mobile distance-field shaders. For any other shader it logs the name
 * and leaves Fields null. Face, outline, underlay and glow groups are added according to the
 * shader and its keywords. ReadDefaultStyleString caches the JSON of a fresh mobile material.
 */
using System.Collections.Generic;
using UnityEngine;

public class VisionTextStyleData
{
    public string Shader;
    public ShaderProperty[] Fields;

    /// <summary>
    /// Filled by the first ReadDefaultStyleString call. An empty value is built again.
    /// </summary>
    static string defaultStyleString;

    const string SHADER_SDF = "TextMeshPro/Distance Field";
    const string SHADER_SDF_MOBILE = "TextMeshPro/Mobile/Distance Field";

    const string _FaceTex = "_FaceTex";
    const string _FaceColor = "_FaceColor";
    const string _FaceDilate = "_FaceDilate";
    const string _OutlineColor = "_OutlineColor";
    const string _OutlineTex = "_OutlineTex";
    const string _OutlineWidth = "_OutlineWidth";
    const string _OutlineSoftness = "_OutlineSoftness";
    const string _GlowColor = "_GlowColor";
    const string _GlowOffset = "_GlowOffset";
    const string _GlowInner = "_GlowInner";
    const string _GlowOuter = "_GlowOuter";
    const string _GlowPower = "_GlowPower";
    const string _UnderlayColor = "_UnderlayColor";
    const string _UnderlayOffsetX = "_UnderlayOffsetX";
    const string _UnderlayOffsetY = "_UnderlayOffsetY";
    const string _UnderlayDilate = "_UnderlayDilate";
    const string _UnderlaySoftness = "_UnderlaySoftness";

    public VisionTextStyleData()
    {
    }

    public VisionTextStyleData(Material mat)
    {
        Shader = mat.shader.name;
        // Exact, case-sensitive match on the shader's name.
        switch (Shader)
        {
            case SHADER_SDF:
                LoadFieldsbySDF(mat);
                break;
            case SHADER_SDF_MOBILE:
                LoadFieldsbySDF_MOBILE(mat);
                break;
            default:
                Debug.LogError("UnKnowShaderInfo:" + Shader);
                break;
        }
    }

    /// <summary>
    /// Face values are always taken. Outline is taken only with OUTLINE_ON and underlay only with
    /// UNDERLAY_ON. Glow is never taken for this shader.
    /// </summary>
    private void LoadFieldsbySDF_MOBILE(Material mat)
    {
        var keywords = new List<string>(mat.shaderKeywords);
        var fields = new List<ShaderProperty>();

        CollectFaceModule(mat, fields);
        if (keywords.Contains("OUTLINE_ON"))
        {
            CollectOutlineModule(mat, fields);
        }
        if (keywords.Contains("UNDERLAY_ON"))
        {
            CollectShadowModule(mat, fields);
        }

        Fields = fields.ToArray();
    }

    /// <summary>
    /// Each enabled keyword becomes its own name-only entry first. Face and outline are always
    /// taken, while underlay and glow depend on their keywords. Example: keywords [UNDERLAY_ON]
    /// with no textures give 1+3+2+5 = 11 entries.
    /// </summary>
    private void LoadFieldsbySDF(Material mat)
    {
        var keywords = new List<string>(mat.shaderKeywords);
        var fields = new List<ShaderProperty>();

        for (int i = 0; i < keywords.Count; i++)
        {
            fields.Add(new ShaderProperty(keywords[i]));
        }

        CollectFaceModule(mat, fields);
        CollectOutlineModule(mat, fields);
        if (keywords.Contains("UNDERLAY_ON"))
        {
            CollectShadowModule(mat, fields);
        }
        if (keywords.Contains("GLOW_ON"))
        {
            CollectGlowModule(mat, fields);
        }

        Fields = fields.ToArray();
    }

    private void CollectGlowModule(Material mat, List<ShaderProperty> fields)
    {
        fields.Add(new ShaderProperty(_GlowColor, mat.GetColor(_GlowColor)));
        fields.Add(new ShaderProperty(_GlowOffset, mat.GetFloat(_GlowOffset)));
        fields.Add(new ShaderProperty(_GlowInner, mat.GetFloat(_GlowInner)));
        fields.Add(new ShaderProperty(_GlowOuter, mat.GetFloat(_GlowOuter)));
        fields.Add(new ShaderProperty(_GlowPower, mat.GetFloat(_GlowPower)));
    }

    private void CollectShadowModule(Material mat, List<ShaderProperty> fields)
    {
        fields.Add(new ShaderProperty(_UnderlayColor, mat.GetColor(_UnderlayColor)));
        fields.Add(new ShaderProperty(_UnderlayOffsetX, mat.GetFloat(_UnderlayOffsetX)));
        fields.Add(new ShaderProperty(_UnderlayOffsetY, mat.GetFloat(_UnderlayOffsetY)));
        fields.Add(new ShaderProperty(_UnderlayDilate, mat.GetFloat(_UnderlayDilate)));
        fields.Add(new ShaderProperty(_UnderlaySoftness, mat.GetFloat(_UnderlaySoftness)));
    }

    private void CollectOutlineModule(Material mat, List<ShaderProperty> fields)
    {
        var outlineColor = mat.GetColor(_OutlineColor);
        fields.Add(new ShaderProperty(_OutlineColor, outlineColor));

        // Textures are recorded only if the material has the slot and the texture is set. Colors
        // and floats are read without a check.
        if (mat.HasProperty(_OutlineTex))
        {
            var outlineTex = mat.GetTexture(_OutlineTex);
            if (outlineTex != null)
            {
                fields.Add(new ShaderProperty(_OutlineTex, GetTextureID(outlineTex)));
            }
        }

        var outlineWidth = mat.GetFloat(_OutlineWidth);
        fields.Add(new ShaderProperty(_OutlineWidth, outlineWidth));
    }

    private void CollectFaceModule(Material mat, List<ShaderProperty> fields)
    {
        if (mat.HasProperty(_FaceTex))
        {
            var faceTex = mat.GetTexture(_FaceTex);
            if (faceTex != null)
            {
                fields.Add(new ShaderProperty(_FaceTex, GetTextureID(faceTex)));
            }
        }

        var faceColor = mat.GetColor(_FaceColor);
        fields.Add(new ShaderProperty(_FaceColor, faceColor));

        var faceDilate = mat.GetFloat(_FaceDilate);
        fields.Add(new ShaderProperty(_FaceDilate, faceDilate));

        // Outline softness belongs to the face group, so it is recorded even when the outline
        // group is skipped.
        fields.Add(new ShaderProperty(_OutlineSoftness, mat.GetFloat(_OutlineSoftness)));
    }

    private string GetTextureID(Texture mainTex)
    {
        // A texture is identified only by its name.
        return mainTex.name;
    }

    public override string ToString()
    {
        return VisionHelper.ToJson(this);
    }

    internal static string ReadDefaultStyleString()
    {
        if (string.IsNullOrEmpty(defaultStyleString))
        {
            // Built once from a new material using the mobile distance-field shader.
            defaultStyleString = VisionHelper.ToJson(new VisionTextStyleData(new Material(UnityEngine.Shader.Find(SHADER_SDF_MOBILE))));
        }
        return defaultStyleString;
    }
}
