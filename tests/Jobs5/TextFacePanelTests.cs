using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs5
{
    [Collection("UnityEngine loop")]
    public class TextFacePanelTests
    {
        [Fact]
        public void TheFacePanelShowsAMaterialsFaceWritesEditsBackAndUnfoldsToFitItsFields()
        {
            var panel = UiKit.Add<MaterialSDF_FaceModule>("face");
            Kit.Put<Image>(panel, "folded");
            Kit.Put<Image>(panel, "unfolded");
            var unfold = Kit.Put<Button>(panel, "unfoldButton");
            var colour = Kit.Put<GaldaNixDrawer_ColorField>(panel, "Color");
            var swatch = Kit.Put<Image>(colour, "targetGraphic");
            var tex = Kit.Put<GaldaNixDrawer_TextureField>(panel, "Tex");
            Kit.Put<RawImage>(tex, "targetGraphic");
            Kit.Put<Button>(tex, "clickArea");
            GaldaNixDrawer_RangeField Range(string field)
            {
                var range = Kit.Put<GaldaNixDrawer_RangeField>(panel, field);
                Kit.Put<Slider>(range, "slider");
                Kit.Put<GaldaNixDrawer_NumberField>(range, "number");
                return range;
            }
            var dilate = Range("Dilate");
            var softness = Range("Softness");
            foreach (var f in new Component[] { colour, tex, dilate, softness }) ((RectTransform)f.transform).sizeDelta = new Vector2(100, 30);
            int edits = 0;
            panel.onValueChanged.AddListener(() => edits++);
            try
            {
                Kit.Frames();
                var mat = new Material(Shader.Find("TextMeshPro/Distance Field"));
                mat.SetColor("_FaceColor", Color.yellow);
                mat.SetFloat("_FaceDilate", 0.2f);
                UiKit.Call(panel, "SetTargetMaterial", mat);
                Assert.Equal(Color.yellow, swatch.color);
                Assert.Equal(0.2f, dilate.Value);
                // no face texture on this material: its slot is hidden and left out of the height
                Assert.False(tex.gameObject.activeSelf);

                edits = 0;
                dilate.SetValue(0.5f, 0, 1);
                Assert.Equal(0.5f, mat.GetFloat("_FaceDilate"));
                Assert.NotEqual(0, edits);

                unfold.onClick.Invoke();
                Kit.Frames(40);
                Assert.Equal(42 + 3 * 40, panel.Height, 0);
            }
            finally
            {
                Object.DestroyImmediate(panel.gameObject);
            }
        }
    }
}
