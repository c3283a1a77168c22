/*
 * Checks that the face panel copies _FaceColor and _FaceDilate from a material into its swatch and
 * dilate field, and hides the texture field when the material has no face texture. It also checks
 * that a dilate edit is written back and raises onValueChanged, and that the panel grows to fit
 * its fields when unfolded. Every part is attached with FrameKit.Put by the member name it fills.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TextFacePanelTests
{
    [Fact]
    public void TheFacePanelShowsAMaterialsFaceWritesEditsBackAndUnfoldsToFitItsFields()
    {
        var panel = UiKit.Add<MaterialSDF_FaceModule>("face");
        FrameKit.Put<Image>(panel, "folded");
        FrameKit.Put<Image>(panel, "unfolded");
        var unfold = FrameKit.Put<Button>(panel, "unfoldButton");
        var colour = FrameKit.Put<GaldaNixDrawer_ColorField>(panel, "Color");
        var swatch = FrameKit.Put<Image>(colour, "targetGraphic");
        var tex = FrameKit.Put<GaldaNixDrawer_TextureField>(panel, "Tex");
        FrameKit.Put<RawImage>(tex, "targetGraphic");
        FrameKit.Put<Button>(tex, "clickArea");
        // Local helper: each range field gets the slider and number field it needs.
        GaldaNixDrawer_RangeField Range(string field)
        {
            var range = FrameKit.Put<GaldaNixDrawer_RangeField>(panel, field);
            FrameKit.Put<Slider>(range, "slider");
            FrameKit.Put<GaldaNixDrawer_NumberField>(range, "number");
            return range;
        }
        var dilate = Range("Dilate");
        var softness = Range("Softness");
        // Every field gets a 100 × 30 rect before the first frame.
        foreach (var f in new Component[] { colour, tex, dilate, softness }) ((RectTransform)f.transform).sizeDelta = new Vector2(100, 30);
        int edits = 0;
        panel.onValueChanged.AddListener(() => edits++);
        try
        {
            FrameKit.Frames();
            var mat = new Material(Shader.Find("TextMeshPro/Distance Field"));
            mat.SetColor("_FaceColor", Color.yellow);
            mat.SetFloat("_FaceDilate", 0.2f);
            UiKit.Call(panel, "SetTargetMaterial", mat);
            Assert.Equal(Color.yellow, swatch.color);
            Assert.Equal(0.2f, dilate.Value);
            // no face texture on this material: its slot is hidden and left out of the height
            Assert.False(tex.gameObject.activeSelf);

            // edits is reset here, so only the SetValue call below is counted and not anything
            // raised while the material was read.
            edits = 0;
            dilate.SetValue(0.5f, 0, 1);
            Assert.Equal(0.5f, mat.GetFloat("_FaceDilate"));
            Assert.NotEqual(0, edits);

            unfold.onClick.Invoke();
            FrameKit.Frames(40);
            // The unfolded height expected is 42 plus 40 for each of three fields (colour, dilate,
            // softness), 162 in all; the hidden texture field adds nothing.
            Assert.Equal(42 + 3 * 40, panel.Height, 0);
        }
        finally
        {
            Object.DestroyImmediate(panel.gameObject);
        }
    }
}
