/*
 * Glow panel of an SDF material editor: SetTargetMaterial binds a material and copies its five
 * glow properties into the fields, and each field's handler writes its value back to the matching
 * property and raises onValueChanged. The field list is fixed, so no fold height is recomputed on
 * bind. SDF_GlowModule holds the same five values as plain data.
 */
using UnityEngine;

public class MaterialSDF_GlowModule : MaterialSDF_Module
{
    [SerializeField]
    GaldaNixDrawer_ColorField Color;
    [SerializeField]
    GaldaNixDrawer_RangeField Offset;
    [SerializeField]
    GaldaNixDrawer_RangeField Inner;
    [SerializeField]
    GaldaNixDrawer_RangeField Outer;
    [SerializeField]
    GaldaNixDrawer_RangeField Power;
    private const string glowColor = "_GlowColor";
    private const string glowOffset = "_GlowOffset";
    private const string glowInner = "_GlowInner";
    private const string glowOuter = "_GlowOuter";
    private const string glowPower = "_GlowPower";


    /// <summary>
    /// The order here is the top-to-bottom order the base class walks when summing the unfolded
    /// height.
    /// </summary>
    protected override GaldaNixDrawer_MAT_MODULE_FIELD[] GetFields()
    {
        return new GaldaNixDrawer_MAT_MODULE_FIELD[] { Color,Offset,Inner,Outer,Power };
    }

    protected override void Start()
    {
        base.Start();
        Color.onColorChanged.AddListener(GlowColorChanged);
        Offset.onValueChanged.AddListener(GlowOffsetChanged);
        Inner.onValueChanged.AddListener(GlowInnerChanged);
        Outer.onValueChanged.AddListener(GlowOuterChanged);
        Power.onValueChanged.AddListener(GlowPowerChanged);
    }

    private void GlowPowerChanged(float arg0)
    {
        Material.SetFloat(glowPower, arg0);
        onValueChanged?.Invoke();
    }

    private void GlowOuterChanged(float arg0)
    {
        Material.SetFloat(glowOuter, arg0);
        onValueChanged?.Invoke();
    }

    private void GlowInnerChanged(float arg0)
    {
        Material.SetFloat(glowInner, arg0);
        onValueChanged?.Invoke();
    }

    private void GlowOffsetChanged(float arg0)
    {
        Material.SetFloat(glowOffset, arg0);
        onValueChanged?.Invoke();
    }

    private void GlowColorChanged(Color arg0)
    {
        Material.SetColor(glowColor, arg0);
        onValueChanged?.Invoke();
    }

    /// <summary>
    /// Material is assigned before ReadMaterialBaseDetails, which reads every glow property from
    /// it.
    /// </summary>
    internal void SetTargetMaterial(Material material)
    {
        Material = material;
        ReadMaterialBaseDetails();
    }

    private void ReadMaterialBaseDetails()
    {
        Color.SetValue(Material.GetColor(glowColor));
        Offset.SetValue(Material.GetFloat(glowOffset), -1, 1);
        Inner.SetValue(Material.GetFloat(glowInner), 0, 1);
        Outer.SetValue(Material.GetFloat(glowOuter), 0, 1);
        Power.SetValue(Material.GetFloat(glowPower), 0, 1);
    }
}

public class SDF_GlowModule
{
    public Color Color;
    public float Offset;
    public float Inner;
    public float Outer;
    public float Power;
}
