using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs5
{
    [Collection("UnityEngine loop")]
    public class PropertyDrawerTests
    {
        static GaldaNixDrawer_NumberField Number(Component drawer, string field)
        {
            var number = UiKit.Add<GaldaNixDrawer_NumberField>(field, drawer.gameObject);
            UiKit.Set(drawer, field, number);
            return number;
        }

        [Fact]
        public void APointsThreeFieldsShowItAndEditsInOneFrameAreWrittenBackOnce()
        {
            var drawer = UiKit.Add<GaldaNixDrawer_3DPosition>("point drawer");
            UiKit.Set(drawer, "FieldText", UiKit.Add<Text>("label", drawer.gameObject));
            var x = Number(drawer, "x");
            var y = Number(drawer, "y");
            var z = Number(drawer, "z");
            var reset = UiKit.Add<Button>("reset", drawer.gameObject);
            UiKit.Set(drawer, "ResetButton", reset);
            int changes = 0, resets = 0;
            var point = new GaldaNix_3DPosition { Value = new Vector3(1, 2, 3), FieldName = "目标点", OnValueChanged = () => changes++, OnResetClick = () => resets++ };
            try
            {
                EngineLoop.RunFrame(0.02f);
                drawer.SetProperty(point);
                Assert.Equal((1f, 2f, 3f), (x.Value, y.Value, z.Value));
                EngineLoop.RunFrame(0.02f);
                Assert.Equal(0, changes);

                x.Value = 5;
                y.Value = 6;
                Assert.Equal(new Vector3(1, 2, 3), point.Value);
                EngineLoop.RunFrame(0.02f);
                Assert.Equal(new Vector3(5, 6, 3), point.Value);
                Assert.Equal(1, changes);

                reset.onClick.Invoke();
                Assert.Equal(1, resets);
            }
            finally
            {
                Object.DestroyImmediate(drawer.gameObject);
            }
        }

        [Fact]
        public void TheRectFieldsMoveAndSizeTheObjectTogetherAndTheEditFrameFollowsIt()
        {
            var target = UiKit.Add<RectTransform>("标题");
            target.anchoredPosition = new Vector2(10, 20);
            target.sizeDelta = new Vector2(200, 50);
            var frame = UiKit.Add<SingleInstance2DEditorEditorRect>("edit frame");
            frame.Enable(target);
            var drawer = UiKit.Add<GaldaNixDrawer_2DBase>("rect drawer");
            var popups = new GameObject("pop ups", typeof(RectTransform));
            var layerPop = UiKit.Add<PropertyPop_LayerControl>("layer", popups);
            layerPop.gameObject.SetActive(false);
            UiKit.Set(drawer, "layer", layerPop);
            var layerToggle = UiKit.Add<Toggle>("layer options", drawer.gameObject);
            UiKit.Set(drawer, "layerOptions", layerToggle);
            UiKit.Set(drawer, "rotateOptions", UiKit.Add<Toggle>("rotate options", drawer.gameObject));
            var name = UiKit.Add<InputField>("name", drawer.gameObject);
            UiKit.Set(drawer, "objectNameField", name);
            var x = Number(drawer, "positionX");
            Number(drawer, "positionY");
            var width = Number(drawer, "sizeX");
            Number(drawer, "sizeY");
            try
            {
                EngineLoop.RunFrame(0.02f);
                drawer.SetProperty(new GaldaNix_2DBase(target));
                Assert.Equal("标题", name.text);
                Assert.Equal(10f, x.Value);
                Assert.Equal(200f, width.Value);

                width.Value = 320;
                Assert.Equal(new Vector2(320, 50), target.sizeDelta);
                Assert.Equal(new Vector2(320, 50), frame.Rect.sizeDelta);
                x.Value = -30;
                Assert.Equal(new Vector2(-30, 20), target.anchoredPosition);
                Assert.Equal(target.position, frame.Rect.position);
                name.text = "片尾";
                Assert.Equal("片尾", target.name);

                layerToggle.isOn = true;
                Assert.True(layerPop.gameObject.activeSelf);
                layerToggle.isOn = false;
                Assert.False(layerPop.gameObject.activeSelf);
            }
            finally
            {
                foreach (var go in new[] { drawer.gameObject, popups, frame.gameObject, target.gameObject })
                    Object.DestroyImmediate(go);
            }
        }
    }
}
