/*
 * Checks that the outline panel reads a distance-field material's outline colour and width into
 * its colour and thickness fields. It hides the texture field when the material has no
 * _OutlineTex, animates its height open and shut on the unfold button, and writes a slider move
 * back as _OutlineWidth. The root starts inactive, so all parts are wired before the module's
 * enable-time code runs.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class OutlineModuleTests
{
    /// <summary>
    /// Adds a component under parent and gives its rect a width of 200 and the given height.
    /// </summary>
    static T Field<T>(string name, GameObject parent, float height) where T : Component
    {
        var c = UiKit.Add<T>(name, parent);
        ((RectTransform)c.transform).sizeDelta = new Vector2(200, height);
        return c;
    }

    [Fact]
    public void TheOutlinePanelReadsTheMaterialUnfoldsToFitItsFieldsAndWritesThicknessBack()
    {
        var root = new GameObject("outline", typeof(RectTransform));
        root.SetActive(false);
        var module = root.AddComponent<MaterialSDF_OutlineModule>();
        var unfold = UiKit.Add<Button>("unfold", root);
        UiKit.Set(module, "unfoldButton", unfold);
        UiKit.Set(module, "folded", UiKit.Add<Image>("folded", root));
        UiKit.Set(module, "unfolded", UiKit.Add<Image>("unfolded", root));
        var color = Field<GaldaNixDrawer_ColorField>("color", root, 30);
        var swatch = UiKit.Add<Image>("swatch", color.gameObject);
        UiKit.Set(color, "targetGraphic", swatch);
        var tex = Field<GaldaNixDrawer_TextureField>("tex", root, 60);
        UiKit.Set(tex, "targetGraphic", UiKit.Add<RawImage>("preview", tex.gameObject));
        UiKit.Set(tex, "clickArea", UiKit.Add<Button>("click", tex.gameObject));
        var thickness = Field<GaldaNixDrawer_RangeField>("thickness", root, 24);
        var slider = UiKit.Add<Slider>("slider", thickness.gameObject);
        UiKit.Set(thickness, "slider", slider);
        UiKit.Set(thickness, "number", UiKit.Add<GaldaNixDrawer_NumberField>("number", thickness.gameObject));
        UiKit.Set(module, "Color", color);
        UiKit.Set(module, "Tex", tex);
        UiKit.Set(module, "Thickness", thickness);
        int changes = 0;
        // changes counts every onValueChanged raised from here on, including any raised while the
        // material is read in; the test only asks that it is above zero after the slider move.
        module.onValueChanged.AddListener(() => changes++);
        try
        {
            root.SetActive(true);
            EngineLoop.RunFrame(0.02f);
            var mat = new Material(Shader.Find("TextMeshPro/Distance Field"));
            mat.SetColor("_OutlineColor", Color.red);
            mat.SetFloat("_OutlineWidth", 0.3f);
            UiKit.Call(module, "SetTargetMaterial", mat);
            // 材质没有 _OutlineTex: 贴图栏不显示
            Assert.False(tex.gameObject.activeSelf);
            Assert.Equal(Color.red, swatch.color);
            // The width of 0.3 is compared to four decimals, so small float differences from the
            // range field pass.
            Assert.Equal(0.3f, thickness.Value, 4);

            // Forty 0.02 s frames (0.8 s) follow each click, which gives the height animation time
            // to settle before it is checked.
            unfold.onClick.Invoke();
            for (int i = 0; i < 40; i++) EngineLoop.RunFrame(0.02f);
            // The unfolded height is expected to be 116 (42 + 40 + 34), compared after rounding to
            // a whole number.
            Assert.Equal(42 + 40 + 34, module.Height, 0);

            slider.value = 0.6f;
            Assert.Equal(0.6f, mat.GetFloat("_OutlineWidth"), 4);
            Assert.True(changes > 0);

            unfold.onClick.Invoke();
            for (int i = 0; i < 40; i++) EngineLoop.RunFrame(0.02f);
            // Folding again brings the height back to 32 and deactivates the thickness field.
            Assert.Equal(32, module.Height, 0);
            Assert.False(thickness.gameObject.activeSelf);
        }
        finally
        {
            Object.DestroyImmediate(root);
        }
    }
}
