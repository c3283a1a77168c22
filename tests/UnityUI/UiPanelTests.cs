/*
 * Drives the project's UI components through real engine frames and checks what they produce: text
 * fitting, grid layout, named colour states, button-state propagation, hover fades, right-click
 * and drag handling, text copying and the on-screen logger. Each test builds its own objects with
 * UiKit. It writes private serialized fields through UiKit.Set before anything reads them, and
 * advances time with EngineLoop.RunFrame where the component does its work in an update. Whatever
 * a test makes is destroyed in finally. UserDetectable.HoveredCurrent is static, so hover state
 * set by one test can outlive it. The collection attribute keeps these tests from running
 * alongside others in the shared engine-loop collection.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Layout, colour-state and text jobs of the project's UI scripts.
[Collection("UnityEngine loop")]
public class UiPanelTests
{
    [Fact]
    public void ContentSizeFilterParentFitsTheTextAndSizesItsParentWithTheOffset()
    {
        var parent = UiKit.Add<RectTransform>("parent");
        var text = UiKit.Add<Text>("label", parent.gameObject);
        // Font size 20 is the em the asserted sizes scale from: 33 = 3 × 0.55 × 20 and 23 = 1.15 ×
        // 20.
        text.fontSize = 20;
        text.text = "abc";
        var fit = text.gameObject.AddComponent<ContentSizeFilterParent>();
        UiKit.Set(fit, "sizeOffset", new Vector2(10f, 4f));
        try
        {
            EngineLoop.RunFrame(0.03125f);
            EngineLoop.RunFrame(0.03125f);
            // three Latin letters of 0.55 em; one line of 1.15 em
            Assert.Equal(33f, text.rectTransform.sizeDelta.x, 3);
            Assert.Equal(23f, text.rectTransform.sizeDelta.y, 3);
            // The parent gets the text's size plus sizeOffset: 33 + 10 = 43 wide and 23 + 4 = 27
            // high.
            Assert.Equal(new Vector2(43f, 27f), parent.sizeDelta);
        }
        finally
        {
            Object.DestroyImmediate(parent.gameObject);
        }
    }

    [Fact]
    public void LimitedPanelPlacesChildrenRowByRowAndLeavesThoseBeyondItsCapacity()
    {
        var panel = UiKit.Add<LimitedPanel>("panel");
        UiKit.Set(panel, "size", new Vector2(100f, 50f));
        UiKit.Set(panel, "spacing", new Vector2(10f, 10f));
        // The padding offset is where the first cell starts: 5 in from the left and 5 down from
        // the top.
        UiKit.Set(panel, "padding_offset", new Vector2(5f, -5f));
        UiKit.Set(panel, "top", 900);
        UiKit.Set(panel, "bottom", 60);
        var items = new RectTransform[5];
        for (int i = 0; i < items.Length; i++) items[i] = UiKit.Add<RectTransform>("item" + i, panel.gameObject);
        try
        {
            EngineLoop.RunFrame(0.03125f);
            // 310 / 110 gives 2 columns, (1080 - 960 + 10) / 60 gives 2 rows
            Assert.Equal(4u, panel.GetMaxCount());
            // Item 3 sits in row 1, column 1: x = 5 + 1 × (100 + 10) = 115 and y = -5 - 1 × (50 +
            // 10) = -65.
            Assert.Equal(new Vector2(115f, -65f), items[3].anchoredPosition);
            // Placed children take the panel's cell size of 100 × 50.
            Assert.Equal(new Vector2(100f, 50f), items[3].sizeDelta);
            // Item 4 lies past the four-cell capacity and keeps the 100 × 100 sizeDelta a new
            // RectTransform starts with.
            Assert.Equal(new Vector2(100f, 100f), items[4].sizeDelta);
        }
        finally
        {
            Object.DestroyImmediate(panel.gameObject);
        }
    }

    [Fact]
    public void StateableGraphicItemSetsEveryGraphicToTheNamedColourAndIgnoresUnknownNames()
    {
        var item = new GameObject("item").AddComponent<StateableGraphicItem>();
        var graphic = UiKit.Add<Image>("g").gameObject.AddComponent<StateableGraphic>();
        // The graphic knows only the lowercase name "hover", and the lookup compares names
        // exactly, as the "Hover" call below shows.
        UiKit.Set(graphic, "Colors", new[] { new StateableGraphic.NamedColor { Name = "hover", Color = Color.cyan } });
        UiKit.Set(item, "items", new[] { graphic });
        try
        {
            item.SetState("hover");
            Assert.Equal(Color.cyan, graphic.Graphic.color);
            // The colour is set to black by hand so the next call can show that it leaves the
            // graphic untouched.
            graphic.Graphic.color = Color.black;
            // A name that differs only in case matches no entry and changes nothing.
            item.SetState("Hover");
            Assert.Equal(Color.black, graphic.Graphic.color);
        }
        finally
        {
            Object.DestroyImmediate(item.gameObject);
            Object.DestroyImmediate(graphic.gameObject);
        }
    }

    [Fact]
    public void MouseButtonStatePassesItsStateToItsChildrenAndNoneKeepsTheColour()
    {
        var parent = UiKit.Add<Image>("parent").gameObject.AddComponent<MouseButtonState>();
        var child = UiKit.Add<Image>("child", parent.gameObject).gameObject.AddComponent<MouseButtonState>();
        UiKit.Set(parent, "children", new[] { child });
        // The child gets an empty children array, so propagation stops there.
        UiKit.Set(child, "children", new MouseButtonState[0]);
        try
        {
            parent.SetButtonState(MouseButtonState.MouseKeyState.Normal);
            // Normal on the parent reaches the child, whose graphic turns white with alpha 0.
            Assert.Equal(new Color(1f, 1f, 1f, 0f), child.graphic.color);
            // None updates the child's ActiveState but leaves its colour as Normal set it.
            parent.SetButtonState(MouseButtonState.MouseKeyState.None);
            Assert.Equal(MouseButtonState.MouseKeyState.None, child.ActiveState);
            Assert.Equal(new Color(1f, 1f, 1f, 0f), child.graphic.color);
        }
        finally
        {
            Object.DestroyImmediate(parent.gameObject);
        }
    }

    [Fact]
    public void UserHoveredObjectColorFadesTheHoveredGraphicInAndThePreviousOneOut()
    {
        var a = new GameObject("a").AddComponent<UserHoveredObjectColor>();
        var b = new GameObject("b").AddComponent<UserHoveredObjectColor>();
        a.Graphic = UiKit.Add<Image>("ga");
        b.Graphic = UiKit.Add<Image>("gb");
        try
        {
            // A first frame runs with nothing hovered.
            EngineLoop.RunFrame(0.25f);
            a.OnPointerEnter(UiKit.Pointer());
            // A single 0.25 s frame is enough for the fade-in to reach EnterColor.
            EngineLoop.RunFrame(0.25f);
            Assert.Equal(a.EnterColor, a.Graphic.canvasRenderer.GetColor());
            // Entering b takes the hover from a. Within one 0.25 s frame, a fades to ExitColor and
            // b becomes the static HoveredCurrent.
            b.OnPointerEnter(UiKit.Pointer());
            EngineLoop.RunFrame(0.25f);
            Assert.Equal(a.ExitColor, a.Graphic.canvasRenderer.GetColor());
            Assert.Equal(b.EnterColor, b.Graphic.canvasRenderer.GetColor());
            Assert.Same(b, UserDetectable.HoveredCurrent);
        }
        finally
        {
            // b is exited before the objects are destroyed, because it still holds the static
            // hover state.
            b.OnPointerExit(UiKit.Pointer());
            foreach (var o in new Component[] { a, b, a.Graphic, b.Graphic }) Object.DestroyImmediate(o.gameObject);
        }
    }

    [Fact]
    public void RightClickGraphicAnswersOnlyTheRightButton()
    {
        var graphic = new GameObject("menu").AddComponent<RightClickGraphic>();
        int clicks = 0;
        graphic.OnClicked.AddListener(() => clicks++);
        try
        {
            // The first click uses UiKit.Pointer's default button. Only the explicit right-button
            // click below is counted.
            graphic.OnPointerClick(UiKit.Pointer());
            graphic.OnPointerClick(UiKit.Pointer(UnityEngine.EventSystems.PointerEventData.InputButton.Right));
            Assert.Equal(1, clicks);
        }
        finally
        {
            Object.DestroyImmediate(graphic.gameObject);
        }
    }

    [Fact]
    public void ColorPickerDragMoveMovesItsTargetByThePointerTravel()
    {
        var target = UiKit.Add<RectTransform>("picker");
        target.anchoredPosition = new Vector2(10f, 10f);
        var mover = new GameObject("handle").AddComponent<ColorPickerDragMove>();
        UiKit.Set(mover, "target", target);
        var p = UiKit.Pointer();
        p.pressPosition = new Vector2(50f, 50f);
        p.position = new Vector2(20f, 80f);
        try
        {
            // OnBeginDrag comes before OnDrag, the order the event system uses for a drag.
            mover.OnBeginDrag(p);
            mover.OnDrag(p);
            // Travel is position minus pressPosition, (20 - 50, 80 - 50) = (-30, 30). Added to the
            // start at (10, 10), it gives (-20, 40).
            Assert.Equal(new Vector2(-20f, 40f), target.anchoredPosition);
        }
        finally
        {
            Object.DestroyImmediate(target.gameObject);
            Object.DestroyImmediate(mover.gameObject);
        }
    }

    [Fact]
    public void TextMonitorCopiesItsSourceTextEveryFrame()
    {
        var monitor = UiKit.Add<Text>("display").gameObject.AddComponent<TextMonitor>();
        var source = UiKit.Add<Text>("source");
        // The source Text goes into the field named sizeText, and displayText is the Text on the
        // monitor's own object.
        UiKit.Set(monitor, "sizeText", source);
        UiKit.Set(monitor, "displayText", monitor.GetComponent<Text>());
        try
        {
            source.text = "00:12";
            // A single frame is enough for the copy to appear.
            EngineLoop.RunFrame(0.03125f);
            Assert.Equal("00:12", monitor.GetComponent<Text>().text);
        }
        finally
        {
            Object.DestroyImmediate(monitor.gameObject);
            Object.DestroyImmediate(source.gameObject);
        }
    }

    [Fact]
    public void UguiTextLoggerShowsTheLastMessageInItsSeverityColour()
    {
        var logger = new GameObject("log").AddComponent<uguiTextLogger>();
        var text = UiKit.Add<Text>("text");
        UiKit.Set(logger, "text", text);
        try
        {
            // Only the last message stays on screen, so this error is replaced by the warning that
            // follows.
            logger.LogError("disk full");
            // LogWarming takes a non-string value, shows its text form "42" and colours it yellow.
            logger.LogWarming(42);
            Assert.Equal("42", text.text);
            Assert.Equal(Color.yellow, text.color);
            // A null message throws NullReferenceException, and the test expects exactly that.
            Assert.Throws<System.NullReferenceException>(() => logger.Log(null));
        }
        finally
        {
            Object.DestroyImmediate(logger.gameObject);
            Object.DestroyImmediate(text.gameObject);
        }
    }
}
