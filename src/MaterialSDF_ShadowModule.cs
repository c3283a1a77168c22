/*
 * Binds five editor fields to a material's underlay color, offset, dilate and softness.
 * SetTargetMaterial must be called before any field is edited, because every handler writes to
 * Material. It also loads the material's current values into the fields. Angle and Distance
 * together are a polar form of the X/Y offset and are converted both ways. Every write raises
 * onValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaterialSDF_ShadowModule : MaterialSDF_Module {
	[SerializeField] private GaldaNixDrawer_ColorField Color;
	[SerializeField] private GaldaNixDrawer_RangeField Angle;
	[SerializeField] private GaldaNixDrawer_RangeField Distance;
	[SerializeField] private GaldaNixDrawer_RangeField Dilate;
	[SerializeField] private GaldaNixDrawer_RangeField Softness;
    private Material Material;
    private const string shadowcolor = "_UnderlayColor";
    private const string shadowOffsetX = "_UnderlayOffsetX";
    private const string shadowOffsetY = "_UnderlayOffsetY";
    private const string shadowDilate = "_UnderlayDilate";
    private const string shadowSoftness = "_UnderlaySoftness";

    protected override GaldaNixDrawer_MAT_MODULE_FIELD[] GetFields() {
		return new GaldaNixDrawer_MAT_MODULE_FIELD[] {
			Color, Angle, Distance, Dilate, Softness
		};
	}

    protected override void Start() {
        base.Start();
        Color.onColorChanged.AddListener(colorChanged);
        Angle.onValueChanged.AddListener(shadowAngleChanged);
        Dilate.onValueChanged.AddListener(shadowDilateChanged);
        Softness.onValueChanged.AddListener(shadowSoftnessChanged);
        Distance.onValueChanged.AddListener(shadowDistanceChanged);
    }
    /// <summary>
    /// Angle and distance both feed the one offset pair, so a change to either recomputes both X
    /// and Y.
    /// </summary>
    private void shadowDistanceChanged(float arg0) {
        UpdateMaterialOffset();
    }

    private void shadowSoftnessChanged(float arg0) {
        Material.SetFloat(shadowSoftness, arg0);
        onValueChanged?.Invoke();
    }

    private void shadowDilateChanged(float arg0) {
        Material.SetFloat(shadowDilate, arg0);
        onValueChanged?.Invoke();
    }

    private void shadowAngleChanged(float arg0) {
        UpdateMaterialOffset();
    }

    private void colorChanged(Color arg0) {
        Material.SetColor(shadowcolor, arg0);
        onValueChanged?.Invoke();
    }
    /// <summary>
    /// Converts degrees to radians, then polar to Cartesian: angle 90 with distance 0.5 gives
    /// offset (0, 0.5), and angle 0 with distance 1 gives (1, 0).
    /// </summary>
    private void UpdateMaterialOffset() {
        var angle = Angle.Value;
        var distance01 = Distance.Value;
        var rad = Mathf.Cos(angle / 180 * Mathf.PI) * distance01;
        var rad2 = Mathf.Sin(angle / 180 * Mathf.PI) * distance01;
        Material.SetFloat(shadowOffsetX, rad);
        Material.SetFloat(shadowOffsetY, rad2);
        onValueChanged?.Invoke();
    }
    internal void SetTargetMaterial(Material material) {
        Material = material;
        ReadMaterialBaseDetails();
    }
    private void ReadMaterialBaseDetails() {
        var offsetX = Material.GetFloat(shadowOffsetX);
        var offsetY = Material.GetFloat(shadowOffsetY);
        var v = new Vector2(offsetX, offsetY);

        //衰减
        var m = v.magnitude;
        // Offsets longer than 1 show as distance 1.
        var distance01 = Mathf.Clamp01(m);

        //旋转角度
        var cross = Vector3.Cross(Vector2.right, v);
        // Vector2.Angle is unsigned, from 0 to 180. A negative cross z means the offset lies below
        // the x axis, so (0, -0.5) turns 90 into 270.
        var belowXAxis = cross.z < 0;
        var angle = Vector2.Angle(v, Vector2.right);
        if (belowXAxis) angle = 360f - angle;

        //设置
        Angle.SetValue(angle, 0, 360);
        Distance.SetValue(distance01, 0, 1f);
        Color.SetValue(Material.GetColor(shadowcolor));
        Dilate.SetValue(Material.GetFloat(shadowDilate), 0, 1);
        Softness.SetValue(Material.GetFloat(shadowSoftness), 0, 1);
    }
}
/// <summary>
/// Plain holder for the same five underlay values.
/// </summary>
public class DSF_UnderlayModule {
    public Color Color;
    public float OffsetX;
    public float OffsetY;
    public float Dilate;
    public float Softness;
}
