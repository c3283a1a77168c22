/*
 * Tests two selection pop-ups in the 2D editor: the layer buttons that reorder selected items
 * among their siblings, and the rotate controls that fold typed angles and flip selections.
 * Editor2D puts an inactive VAEditor2D into the singleton's backing field. Items are TextItems
 * under an inactive screen, and the pop-up's buttons and fields come from FrameKit.Put. Frames are
 * run so the pop-ups start and refresh their buttons from the current Selection, and Cleanup
 * clears the selection, the singleton and the objects.
 */
using UnityEngine;
using UnityEngine.UI;
using Vision.MovieDirector;
using Xunit;

[Collection("UnityEngine loop")]
public class ScreenObjectPopupTests
{
    // the 2D editor whose selection the pop-ups act on, kept inactive (its start needs the editor scene)
    static GameObject Editor2D()
    {
        var go = new GameObject("2d editor");
        go.SetActive(false);
        // The singleton is an auto-property, so its compiler-named backing field is set directly.
        UiKit.Set(typeof(VAEditor2D), "<singleton>k__BackingField", go.AddComponent<VAEditor2D>());
        return go;
    }

    static TextItem[] Items(GameObject screen, int count)
    {
        var items = new TextItem[count];
        for (int i = 0; i < count; i++) items[i] = UiKit.Add<TextItem>("item " + i, screen);
        return items;
    }

    static void Cleanup(params GameObject[] gos)
    {
        // Selection is cleared first so no later test starts with these items selected.
        Selection.Clear();
        UiKit.Set(typeof(VAEditor2D), "<singleton>k__BackingField", null);
        foreach (var go in gos) Object.DestroyImmediate(go);
    }

    [Fact]
    public void TheLayerButtonsMoveTheSelectionInDrawingOrderAndDisableTheMovesPastAnEnd()
    {
        var editor = Editor2D();
        var screen = new GameObject("screen", typeof(RectTransform));
        // The screen is inactive, so the items only take part through the selection and sibling
        // order.
        screen.SetActive(false);
        var items = Items(screen, 3);
        var pop = UiKit.Add<PropertyPop_LayerControl>("layer pop");
        var top = FrameKit.Put<Button>(pop, "top");
        var topMost = FrameKit.Put<Button>(pop, "topMost");
        var low = FrameKit.Put<Button>(pop, "low");
        var lowMost = FrameKit.Put<Button>(pop, "lowMost");
        try
        {
            // A frame is run before selecting so the pop-up has started and listens for selection
            // changes.
            FrameKit.Frames();
            Selection.Select(items[1]);
            // Moving up one step takes the middle item from index 1 to 2, the top of three. Both
            // upward moves are then disabled and low stays enabled.
            top.onClick.Invoke();
            FrameKit.Frames();
            Assert.Equal(2, items[1].transform.GetSiblingIndex());
            Assert.False(top.interactable);
            Assert.False(topMost.interactable);
            Assert.True(low.interactable);

            // Sending to the back puts the item at index 0, which disables lowMost and enables
            // topMost again.
            lowMost.onClick.Invoke();
            FrameKit.Frames();
            Assert.Equal(0, items[1].transform.GetSiblingIndex());
            Assert.False(lowMost.interactable);
            Assert.True(topMost.interactable);

            // two objects sent to the back keep their order between them
            Selection.Clear();
            Selection.Select(items[0]);
            Selection.Select(items[2]);
            lowMost.onClick.Invoke();
            // Before this the order is item1, item0, item2. Sending item0 and item2 to the back
            // keeps them in that order ahead of item1, and the move applies before any frame runs.
            Assert.Equal(new[] { items[0], items[2], items[1] }, screen.GetComponentsInChildren<TextItem>(true));

            Selection.Clear();
            FrameKit.Frames();
            // With nothing selected, all four buttons are disabled.
            Assert.False(top.interactable || topMost.interactable || low.interactable || lowMost.interactable);
        }
        finally
        {
            Cleanup(pop.gameObject, screen, editor);
        }
    }

    [Fact]
    public void ATypedAngleIsFoldedIntoHalfATurnAndFlippingTwoObjectsMirrorsThemAboutTheirCentre()
    {
        var editor = Editor2D();
        var screen = new GameObject("screen", typeof(RectTransform));
        screen.SetActive(false);
        var items = Items(screen, 2);
        var pop = UiKit.Add<PropertyPop_RotateControl>("rotate pop");
        UiKit.Add<UserDetectable>("body", pop.gameObject);
        var slider = FrameKit.Put<Slider>(pop, "rotationSlider");
        // The slider spans one full turn, from −180 to 180.
        slider.minValue = -180;
        slider.maxValue = 180;
        var field = FrameKit.Put<GaldaNixDrawer_NumberField>(pop, "rotationField");
        var flip = FrameKit.Put<Button>(pop, "horizonFlip");
        FrameKit.Put<Button>(pop, "verticalFlip");
        try
        {
            FrameKit.Frames();
            Selection.Select(items[0]);
            // −190 is outside the range, so it folds by 360 to 170.
            field.Value = -190;
            Assert.Equal(170f, slider.value);
            FrameKit.Frames();
            // After a frame the item's rotation and the field both read 170, so the value is the
            // same everywhere.
            Assert.Equal(170f, items[0].transform.localEulerAngles.z, 3);
            Assert.Equal(170f, field.Value, 3);

            items[0].Rect.anchoredPosition = new Vector2(0, 5);
            items[1].Rect.anchoredPosition = new Vector2(100, 7);
            // Both items are now selected, centred between x = 0 and x = 100, at x = 50.
            Selection.Select(items[1]);
            flip.onClick.Invoke();
            // Mirroring about x = 50 swaps the x values (0 ↔ 100), and each item keeps its own y.
            Assert.Equal(new Vector2(100, 5), items[0].Rect.anchoredPosition);
            Assert.Equal(new Vector2(0, 7), items[1].Rect.anchoredPosition);
        }
        finally
        {
            Cleanup(pop.gameObject, screen, editor);
        }
    }
}
