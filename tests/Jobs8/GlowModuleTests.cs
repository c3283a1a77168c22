using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs8
{
    [Collection("UnityEngine loop")]
    public class GlowModuleTests
    {
        [Fact]
        public void TheGlowPanelReadsTheMaterialsGlowIntoItsRangesAndWritesEachChangeBack()
        {
            var root = new GameObject("glow", typeof(RectTransform));
            root.SetActive(false);
            var module = root.AddComponent<MaterialSDF_GlowModule>();
            foreach (var g in new[] { "folded", "unfolded" }) UiKit.Set(module, g, UiKit.Add<Image>(g, root));
            UiKit.Set(module, "unfoldButton", UiKit.Add<Button>("unfold", root));
            var color = UiKit.Add<GaldaNixDrawer_ColorField>("color", root);
            var swatch = UiKit.Add<Image>("swatch", color.gameObject);
            UiKit.Set(color, "targetGraphic", swatch);
            UiKit.Set(module, "Color", color);
            var ranges = new System.Collections.Generic.Dictionary<string, GaldaNixDrawer_RangeField>();
            foreach (var name in new[] { "Offset", "Inner", "Outer", "Power" })
            {
                var field = ranges[name] = UiKit.Add<GaldaNixDrawer_RangeField>(name, root);
                UiKit.Set(field, "slider", UiKit.Add<Slider>("slider", field.gameObject));
                UiKit.Set(field, "number", UiKit.Add<GaldaNixDrawer_NumberField>("number", field.gameObject));
                UiKit.Set(module, name, field);
            }
            try
            {
                root.SetActive(true);
                EngineLoop.RunFrame(0.02f);
                var mat = new Material(Shader.Find("TextMeshPro/Distance Field"));
                mat.SetColor("_GlowColor", Color.green);
                mat.SetFloat("_GlowOffset", -0.5f);
                mat.SetFloat("_GlowOuter", 0.25f);
                int changes = 0;
                module.onValueChanged.AddListener(() => changes++);
                Kit.Call(module, "SetTargetMaterial", mat);
                Assert.Equal(Color.green, swatch.color);
                Assert.Equal(-0.5f, ranges["Offset"].Value, 4);
                Assert.Equal(-1f, ((Slider)Kit.Get(ranges["Offset"], "slider")).minValue);
                Assert.Equal(0.25f, ranges["Outer"].Value, 4);
                Assert.Equal(-0.5f, mat.GetFloat("_GlowOffset"), 4);
                changes = 0;

                ((Slider)Kit.Get(ranges["Power"], "slider")).value = 0.75f;
                Assert.Equal(0.75f, mat.GetFloat("_GlowPower"), 4);
                ((Slider)Kit.Get(ranges["Inner"], "slider")).value = 0.1f;
                Assert.Equal(0.1f, mat.GetFloat("_GlowInner"), 4);
                Assert.NotEqual(0, changes);
            }
            finally { Object.DestroyImmediate(root); }
        }
    }
}
