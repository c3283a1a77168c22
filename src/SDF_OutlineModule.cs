/*
 * Outline panel of an SDF material editor: SetTargetMaterial binds a material, shows the texture
 * field only when the material has the outline texture property, recomputes the fold height, then
 * reads color, texture and width into the fields. Each field's handler writes its value back to
 * the material and raises onValueChanged. SDF_OutlineModule is a plain data holder.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MaterialSDF_OutlineModule : MaterialSDF_Module
{
    [SerializeField]
    GaldaNixDrawer_ColorField Color;
    [SerializeField]
    GaldaNixDrawer_TextureField Tex;
    [SerializeField]
    GaldaNixDrawer_RangeField Thickness;

    private const string outlineTex = "_OutlineTex";
    private const string outlineColor = "_OutlineColor";
    /// <summary>
    /// The thickness field reads and writes the shader's width property.
    /// </summary>
    private const string outlineThickness = "_OutlineWidth";



    protected override void Start()
    {
        base.Start();
        Color.onColorChanged.AddListener(outlineColorChanged);
        Tex.onTextureChanged.AddListener(outlineTexChanged);
        Thickness.onValueChanged.AddListener(outlineThicknessChanged);
    }

    private void outlineThicknessChanged(float arg0)
    {
        Material.SetFloat(outlineThickness, arg0);
        onValueChanged?.Invoke();
    }

    private void outlineTexChanged(Texture arg0)
    {
        Material.SetTexture(outlineTex, arg0);
        onValueChanged?.Invoke();
    }

    private void outlineColorChanged(Color arg0)
    {
        Material.SetColor(outlineColor, arg0);
        onValueChanged?.Invoke();
    }

    protected override GaldaNixDrawer_MAT_MODULE_FIELD[] GetFields()
    {
        // The texture field counts toward the unfolded height only while shown.
        if (Tex.gameObject.activeInHierarchy)
        {
            return new GaldaNixDrawer_MAT_MODULE_FIELD[] { Color, Tex, Thickness };
        }
        return new GaldaNixDrawer_MAT_MODULE_FIELD[] { Color, Thickness };
    }

    internal void SetTargetMaterial(Material targetMaterial)
    {
        Material = targetMaterial;
        bool b = Material.HasProperty(outlineTex);
        Tex.gameObject.SetActive(b);
        // The height is recomputed after the texture field's visibility is set, since GetFields
        // depends on it.
        ReComputeItemHeight();
        ReadMaterialBaseDetails();
    }

    private void ReadMaterialBaseDetails()
    {
        Color.SetValue(Material.GetColor(outlineColor));

        if (Tex.gameObject.activeInHierarchy == true)
        {
            Tex.SetValue(Material.GetTexture(outlineTex));
        }
            
        Thickness.SetValue(Material.GetFloat(outlineThickness), 0, 1);
    }
}

public class SDF_OutlineModule
{
    public Color Color;
    public string TextureID;
    public float Dilate;
    public float Softness;
}
