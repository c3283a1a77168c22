/*
 * Face panel of an SDF material editor. SetTargetMaterial binds a material, shows the texture
 * field only when the material has the face texture property, recomputes the fold height and
 * copies the material's values into the fields. Each field's change handler writes its value back
 * to the matching shader property and raises onValueChanged. SDF_FaceModule holds the same four
 * settings as plain data, with the texture as an ID string.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MaterialSDF_FaceModule : MaterialSDF_Module
{
    [SerializeField]
    GaldaNixDrawer_ColorField Color;
    [SerializeField]
    GaldaNixDrawer_TextureField Tex;
    [SerializeField]
    GaldaNixDrawer_RangeField Dilate;
    [SerializeField]
    GaldaNixDrawer_RangeField Softness;
    private const string faceSoftness = "_OutlineSoftness";
    private const string faceColor = "_FaceColor";
    private const string faceDilate = "_FaceDilate";
    private const string mainTex = "_FaceTex";

    protected override void Start()
    {
        base.Start();
        Color.onColorChanged.AddListener(colorChanged);
        Tex.onTextureChanged.AddListener(texChanged);
        Dilate.onValueChanged.AddListener(dilateValueChanged);
        Softness.onValueChanged.AddListener(softnessValueChanged);
    }

    private void ReadMaterialBaseDetails()
    {
        Color.SetValue(Material.GetColor(faceColor));
        Dilate.SetValue(Material.GetFloat(faceDilate), 0 , 1);
        Softness.SetValue(Material.GetFloat(faceSoftness), 0, 1);
        // The texture is read only while its field is active, which SetTargetMaterial ties to the
        // material having the property.
        if (Tex.gameObject.activeInHierarchy)
        {
            Tex.SetValue(Material.GetTexture(mainTex));
        }
    }

    private void softnessValueChanged(float arg0)
    {
        Material.SetFloat(faceSoftness,arg0);
        onValueChanged?.Invoke();
    }

    private void dilateValueChanged(float arg0)
    {
        Material.SetFloat(faceDilate,arg0);
        onValueChanged?.Invoke();
    }

    private void texChanged(Texture arg0)
    {
        Material.SetTexture(mainTex, arg0);
        onValueChanged?.Invoke();
    }

    private void colorChanged(Color arg0)
    {
        Material.SetColor(faceColor, arg0);
        onValueChanged?.Invoke();
    }

    protected override GaldaNixDrawer_MAT_MODULE_FIELD[] GetFields()
    {
        List<GaldaNixDrawer_MAT_MODULE_FIELD> d = new List<GaldaNixDrawer_MAT_MODULE_FIELD>();
        d.Add(Color);
        // The texture field is listed only while active, so the unfolded height counts it only
        // when shown.
        if (Tex && Tex.gameObject.activeInHierarchy)
        {
            d.Add(Tex);
        }
        d.Add(Dilate);
        d.Add(Softness);
        return d.ToArray();
    }


    internal void SetTargetMaterial(Material material)
    {
        Material = material;
        bool b = material.HasProperty(mainTex);
        Tex.gameObject.SetActive(b);
        // The height is recomputed after the texture field's visibility changes, because GetFields
        // depends on it, and before values are read.
        ReComputeItemHeight();
        ReadMaterialBaseDetails();
    }
}

public class SDF_FaceModule
{
    public Color Color;
    public string TextureID;
    public float Dilate;
    public float Softness;
}
