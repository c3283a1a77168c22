/*
 * Checks that the shadow panel turns a material's _UnderlayOffsetX and _UnderlayOffsetY into an
 * angle in degrees and a distance, and turns a change to either one back into an offset. The
 * underlay colour goes to the swatch. Each range field gets its own slider maximum: 360 for the
 * angle and 1 for distance, dilate and softness.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ShadowModuleTests
{
    /// <summary>
    /// Builds a range field whose slider tops out at max; the slider's minimum stays at Unity's
    /// default of 0.
    /// </summary>
    static GaldaNixDrawer_RangeField Range(string name, GameObject parent, float max)
    {
        var field = UiKit.Add<GaldaNixDrawer_RangeField>(name, parent);
        var slider = UiKit.Add<Slider>("slider", field.gameObject);
        slider.maxValue = max;
        UiKit.Set(field, "slider", slider);
        UiKit.Set(field, "number", UiKit.Add<GaldaNixDrawer_NumberField>("number", field.gameObject));
        return field;
    }

    [Fact]
    public void TheShadowPanelShowsTheMaterialsOffsetAsAngleAndDistanceAndWritesEitherBackAsAnOffset()
    {
        var root = new GameObject("shadow", typeof(RectTransform));
        root.SetActive(false);
        var module = root.AddComponent<MaterialSDF_ShadowModule>();
        UiKit.Set(module, "unfoldButton", UiKit.Add<Button>("unfold", root));
        UiKit.Set(module, "folded", UiKit.Add<Image>("folded", root));
        UiKit.Set(module, "unfolded", UiKit.Add<Image>("unfolded", root));
        var color = UiKit.Add<GaldaNixDrawer_ColorField>("color", root);
        var swatch = UiKit.Add<Image>("swatch", color.gameObject);
        UiKit.Set(color, "targetGraphic", swatch);
        UiKit.Set(module, "Color", color);
        var angle = Range("angle", root, 360);
        var distance = Range("distance", root, 1);
        UiKit.Set(module, "Angle", angle);
        UiKit.Set(module, "Distance", distance);
        UiKit.Set(module, "Dilate", Range("dilate", root, 1));
        UiKit.Set(module, "Softness", Range("softness", root, 1));
        try
        {
            root.SetActive(true);
            EngineLoop.RunFrame(0.02f);
            var mat = new Material(Shader.Find("TextMeshPro/Distance Field"));
            mat.SetFloat("_UnderlayOffsetX", 0);
            mat.SetFloat("_UnderlayOffsetY", -0.5f);
            mat.SetColor("_UnderlayColor", Color.blue);
            UiKit.Call(module, "SetTargetMaterial", mat);
            // The offset (0, -0.5) reads as distance 0.5 at 270°. The angle is measured
            // counter-clockwise from +X and given in 0..360, not as -90.
            Assert.Equal(270f, angle.Value, 2);
            Assert.Equal(0.5f, distance.Value, 4);
            Assert.Equal(Color.blue, swatch.color);

            ((Slider)UiKit.Get(angle, "slider")).value = 90;
            Assert.Equal(0f, mat.GetFloat("_UnderlayOffsetX"), 4);
            Assert.Equal(0.5f, mat.GetFloat("_UnderlayOffsetY"), 4);
            ((Slider)UiKit.Get(distance, "slider")).value = 0.2f;
            Assert.Equal(0.2f, mat.GetFloat("_UnderlayOffsetY"), 4);

            // 超过 1 的偏移读成距离 1, 角度照旧 (第一象限 45°)
            mat.SetFloat("_UnderlayOffsetX", 3);
            mat.SetFloat("_UnderlayOffsetY", 3);
            UiKit.Call(module, "SetTargetMaterial", mat);
            Assert.Equal(1f, distance.Value, 4);
            Assert.Equal(45f, angle.Value, 2);
        }
        finally
        {
            Object.DestroyImmediate(root);
        }
    }
}
