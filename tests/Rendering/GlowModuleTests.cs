/*
 * Checks that the glow panel copies a TextMeshPro distance-field material's glow colour and glow
 * floats into its swatch and range fields. It also checks that moving a range slider writes the
 * new value into the material and raises onValueChanged. The panel is built by hand before any
 * frame runs: folded and unfolded images, an unfold button, a colour field with a swatch image,
 * and four range fields that each hold a slider and a number field. Each part is handed to the
 * module by member name.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class GlowModuleTests
{
    [Fact]
    public void TheGlowPanelReadsTheMaterialsGlowIntoItsRangesAndWritesEachChangeBack()
    {
        var module = UiKit.Add<MaterialSDF_GlowModule>("glow");
        var root = module.gameObject;
        // Both state images are built in one loop, and each is set on the module under the same
        // name it carries.
        foreach (var g in new[] { "folded", "unfolded" }) UiKit.Set(module, g, UiKit.Add<Image>(g, root));
        UiKit.Set(module, "unfoldButton", UiKit.Add<Button>("unfold", root));
        var color = UiKit.Add<GaldaNixDrawer_ColorField>("color", root);
        UiKit.Set(color, "targetGraphic", UiKit.Add<Image>("swatch", root));
        UiKit.Set(module, "Color", color);
        var fields = new System.Collections.Generic.Dictionary<string, GaldaNixDrawer_RangeField>();
        // Each name is used twice: as the key into fields for the checks below, and as the module
        // member the field is set on.
        foreach (var name in new[] { "Offset", "Inner", "Outer", "Power" })
        {
            var field = fields[name] = UiKit.Add<GaldaNixDrawer_RangeField>(name, root);
            UiKit.Set(field, "slider", UiKit.Add<Slider>("slider", field.gameObject));
            UiKit.Set(field, "number", UiKit.Add<GaldaNixDrawer_NumberField>("number", field.gameObject));
            UiKit.Set(module, name, field);
        }
        try
        {
            // One frame passes before any material is given.
            FrameKit.Frames(1);
            var mat = new Material(Shader.Find("TextMeshPro/Distance Field"));
            mat.SetColor("_GlowColor", Color.green);
            mat.SetFloat("_GlowOffset", -0.5f);
            mat.SetFloat("_GlowOuter", 0.25f);
            UiKit.Call(module, "SetTargetMaterial", mat);
            Assert.Equal(Color.green, root.transform.Find("swatch").GetComponent<Image>().color);
            Assert.Equal((-0.5f, 0.25f), (fields["Offset"].Value, fields["Outer"].Value));
            // Reading the material into the panel leaves its values as they were, so the offset is
            // still -0.5 afterwards.
            Assert.Equal(-0.5f, mat.GetFloat("_GlowOffset"));
            // The listener is added only after SetTargetMaterial, so changes counts only the
            // slider moves below.
            int changes = 0;
            module.onValueChanged.AddListener(() => changes++);
            fields["Power"].GetComponentInChildren<Slider>().value = 0.75f;
            fields["Inner"].GetComponentInChildren<Slider>().value = 0.1f;
            // Each slider move lands in its own property: Power 0.75 goes to _GlowPower and Inner
            // 0.1 goes to _GlowInner.
            Assert.Equal((0.75f, 0.1f), (mat.GetFloat("_GlowPower"), mat.GetFloat("_GlowInner")));
            Assert.NotEqual(0, changes);
        }
        finally { Object.DestroyImmediate(root); }
    }
}
