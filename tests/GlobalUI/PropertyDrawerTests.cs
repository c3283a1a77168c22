/*
 * Checks three property drawers against their properties. Showing a value fills the fields without
 * writing anything back. For the 3D point drawer, edits made within one frame are written back as
 * a single change when the frame runs. A picked point becomes the base for later field edits. The
 * 2D base drawer instead applies each field edit at once, both to the target RectTransform and to
 * the edit frame that follows it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class PropertyDrawerTests
{
    [Fact]
    public void APointsThreeFieldsShowItAndEditsInOneFrameAreWrittenBackOnce()
    {
        var drawer = UiKit.Add<GaldaNixDrawer_3DPosition>("point drawer");
        FrameKit.Put<Text>(drawer, "FieldText");
        var x = FrameKit.Put<GaldaNixDrawer_NumberField>(drawer, "x");
        var y = FrameKit.Put<GaldaNixDrawer_NumberField>(drawer, "y");
        var z = FrameKit.Put<GaldaNixDrawer_NumberField>(drawer, "z");
        var reset = FrameKit.Put<Button>(drawer, "ResetButton");
        int changes = 0, resets = 0;
        var point = new GaldaNix_3DPosition { Value = new Vector3(1, 2, 3), FieldName = "目标点", OnValueChanged = () => changes++, OnResetClick = () => resets++ };
        try
        {
            // A frame is run before SetProperty so the drawer has started before it shows a value.
            FrameKit.Frames();
            drawer.SetProperty(point);
            Assert.Equal((1f, 2f, 3f), (x.Value, y.Value, z.Value));
            // The frame after showing writes nothing back, so no change is reported.
            FrameKit.Frames();
            Assert.Equal(0, changes);

            x.Value = 5;
            y.Value = 6;
            // The two edits are held until the next frame.
            Assert.Equal(new Vector3(1, 2, 3), point.Value);
            FrameKit.Frames();
            // Both edits arrive together, z keeps its 3, and OnValueChanged fires once.
            Assert.Equal(new Vector3(5, 6, 3), point.Value);
            Assert.Equal(1, changes);

            // The reset button only calls OnResetClick; the test does not check the value
            // afterwards.
            reset.onClick.Invoke();
            Assert.Equal(1, resets);
        }
        finally
        {
            Object.DestroyImmediate(drawer.gameObject);
        }
    }

    [Fact]
    public void APickedPointShowsInTheFieldsAndAFieldEditAfterItKeepsTheOtherPickedCoordinates()
    {
        var drawer = UiKit.Add<GaldaNixDrawer_3DPosition>("point drawer");
        FrameKit.Put<Text>(drawer, "FieldText");
        var x = FrameKit.Put<GaldaNixDrawer_NumberField>(drawer, "x");
        var y = FrameKit.Put<GaldaNixDrawer_NumberField>(drawer, "y");
        var z = FrameKit.Put<GaldaNixDrawer_NumberField>(drawer, "z");
        var point = new GaldaNix_3DPosition { Value = new Vector3(1, 2, 3), FieldName = "目标点" };
        try
        {
            FrameKit.Frames();
            drawer.SetProperty(point);
            FrameKit.Frames();

            // Calls the private handler that receives a picked point.
            UiKit.Call(drawer, "pickPointPositionChanged", new Vector3(7, 8, 9));
            FrameKit.Frames();
            Assert.Equal((7f, 8f, 9f), (x.Value, y.Value, z.Value));
            x.Value = 5;
            FrameKit.Frames();
            // Only x changes: y and z stay at the picked 8 and 9 rather than the shown 2 and 3.
            Assert.Equal(new Vector3(5, 8, 9), point.Value);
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
        // The edit frame is enabled on the target so that it can be checked to follow the drawer's
        // edits.
        frame.Enable(target);
        var drawer = UiKit.Add<GaldaNixDrawer_2DBase>("rect drawer");
        var popups = new GameObject("pop ups", typeof(RectTransform));
        var layerPop = UiKit.Add<PropertyPop_LayerControl>("layer", popups);
        layerPop.gameObject.SetActive(false);
        // The layer popup sits outside the drawer and starts hidden, so the layer toggle is what
        // opens it.
        UiKit.Set(drawer, "layer", layerPop);
        var layerToggle = FrameKit.Put<Toggle>(drawer, "layerOptions");
        FrameKit.Put<Toggle>(drawer, "rotateOptions");
        var name = FrameKit.Put<InputField>(drawer, "objectNameField");
        var x = FrameKit.Put<GaldaNixDrawer_NumberField>(drawer, "positionX");
        FrameKit.Put<GaldaNixDrawer_NumberField>(drawer, "positionY");
        var width = FrameKit.Put<GaldaNixDrawer_NumberField>(drawer, "sizeX");
        FrameKit.Put<GaldaNixDrawer_NumberField>(drawer, "sizeY");
        try
        {
            FrameKit.Frames();
            drawer.SetProperty(new GaldaNix_2DBase(target));
            Assert.Equal("标题", name.text);
            Assert.Equal(10f, x.Value);
            Assert.Equal(200f, width.Value);

            width.Value = 320;
            // Width applies at once with no frame, and the height of 50 is kept.
            Assert.Equal(new Vector2(320, 50), target.sizeDelta);
            Assert.Equal(new Vector2(320, 50), frame.Rect.sizeDelta);
            x.Value = -30;
            Assert.Equal(new Vector2(-30, 20), target.anchoredPosition);
            // The frame is matched in world position, not only in anchored position.
            Assert.Equal(target.position, frame.Rect.position);
            name.text = "片尾";
            Assert.Equal("片尾", target.name);

            // Turning the layer toggle on and off shows and hides the popup.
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
