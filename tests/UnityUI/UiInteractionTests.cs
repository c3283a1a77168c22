/*
 * Each test builds its objects in code, calls pointer handlers directly or raycasts through an
 * EventSystem, asserts colours, parents, flags and events, and destroys what it made in finally.
 * Some behaviour spans instances: hover passes from one UserStatableItem to another,
 * ContentUGUI.IsDraging is static, and selecting one Vision2DContent clears another, which is why
 * b is deselected before teardown.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// Pointer-driven jobs of the project's UI scripts: hover, press, drag and drop, raycasts, windows.
[Collection("UnityEngine loop")]
public class UiInteractionTests
{
    /// <summary>
    /// One colour set serves both the main graphic and the icon, so each state is told apart by
    /// white, blue or red alone.
    /// </summary>
    static readonly Evravel.ColorBlock Colours = new Evravel.ColorBlock { Normal = Color.white, OnHover = Color.blue, Pressed = Color.red };

    /// <summary>
    /// Fills the fields a scene would: the colour sets, the Image on the object as the main graphic
    /// and a child Image as the icon graphic.
    /// </summary>
    static UserStatableItem StatableItem(string name)
    {
        var item = UiKit.Add<Image>(name).gameObject.AddComponent<UserStatableItem>();
        UiKit.Set(item, "main", Colours);
        UiKit.Set(item, "icon", Colours);
        UiKit.Set(item, "Graphic", item.GetComponent<Image>());
        UiKit.Set(item, "iconGraphic", UiKit.Add<Image>("icon", item.gameObject));
        return item;
    }

    [Fact]
    public void UserStatableItemHandsHoverOnAndKeepsThePressedColourUntilRelease()
    {
        var a = StatableItem("a");
        var b = StatableItem("b");
        var p = UiKit.Pointer();
        try
        {
            a.OnPointerEnter(p);
            Assert.Equal(Color.blue, a.GetComponent<Image>().color);
            // a gets no exit call, yet entering b turns a back to white, so only one item shows
            // hover at a time.
            b.OnPointerEnter(p);
            Assert.Equal(Color.white, a.GetComponent<Image>().color);
            Assert.Equal(Color.blue, b.GetComponent<Image>().color);

            b.OnPointerDown(p);
            // Leaving while pressed keeps red; release then gives white rather than blue because
            // the pointer is no longer over b.
            b.OnPointerExit(p);
            Assert.Equal(Color.red, b.GetComponent<Image>().color);
            b.OnPointerUp(p);
            Assert.Equal(Color.white, b.GetComponent<Image>().color);
        }
        finally
        {
            Object.DestroyImmediate(a.gameObject);
            Object.DestroyImmediate(b.gameObject);
        }
    }

    [Fact]
    public void DragableGraphicFlagsTheDragAndPassesItselfToTheListeners()
    {
        var drag = UiKit.Add<Image>("drag").gameObject.AddComponent<DragableGraphic>();
        var seen = new List<DragableGraphic>();
        // The listener receives the graphic itself; seen holding drag once shows it fired once
        // across begin, drag and end.
        drag.onDraging.AddListener((g, e) => seen.Add(g));
        try
        {
            drag.OnBeginDrag(UiKit.Pointer());
            drag.OnDrag(UiKit.Pointer());
            Assert.True(drag.isDraging);
            drag.OnEndDrag(UiKit.Pointer());
            Assert.False(drag.isDraging);
            Assert.Equal(new[] { drag }, seen);
            Assert.Same(drag.GetComponent<Image>(), drag.graphic);
        }
        finally
        {
            Object.DestroyImmediate(drag.gameObject);
        }
    }

    [Fact]
    public void VisionWindowCloseButtonHidesItAndTheMaskGoesOffWithTheLastWindow()
    {
        var maskObject = new GameObject("mask");
        // Inactive so CloseButton is set before the window and mask wake.
        maskObject.SetActive(false);
        maskObject.AddComponent<VisionWindowMask>();
        var windowObject = new GameObject("window");
        windowObject.transform.SetParent(maskObject.transform);
        var window = windowObject.AddComponent<VisionWindow>();
        var close = UiKit.Add<Button>("close", windowObject);
        UiKit.Set(window, "CloseButton", close);
        var states = new List<bool>();
        window.OnWindowStateChanged.AddListener(states.Add);
        try
        {
            maskObject.SetActive(true);
            // The window is the mask's only child window, so closing it also turns the mask off.
            close.OnPointerClick(UiKit.Pointer());
            Assert.False(windowObject.activeSelf);
            Assert.False(maskObject.activeSelf);

            window.Open();
            Assert.True(maskObject.activeSelf);
            Assert.True(windowObject.activeInHierarchy);
            // False from the close, then true from Open.
            Assert.Equal(new[] { false, true }, states);
        }
        finally
        {
            Object.DestroyImmediate(maskObject);
        }
    }

    [Fact]
    public void ContentDraggedOverAContainerMovesByThePointerTravelAndJoinsItOnRelease()
    {
        var group = UiKit.Add<AutoLayoutContentGroup>("group");
        var from = UiKit.Add<Image>("from", group.gameObject).gameObject.AddComponent<ContainerUGUI>();
        var to = UiKit.Add<Image>("to", group.gameObject).gameObject.AddComponent<ContainerUGUI>();
        UiKit.Set(from, "Group", group);
        UiKit.Set(to, "Group", group);
        var item = UiKit.Add<Image>("item", from.gameObject).gameObject.AddComponent<ContentUGUI>();
        item.Rect.anchoredPosition = new Vector2(5f, 7f);
        try
        {
            // Pointer travel is position minus pressPosition, which is (30, -10).
            var p = new PointerEventData(null) { pressPosition = new Vector2(100f, 100f), position = new Vector2(130f, 90f) };
            item.OnPointerDown(p);
            // The item stops being a raycast target while held and becomes one again on release.
            Assert.False(item.GetComponent<Image>().raycastTarget);
            item.OnDrag(p);
            // Start (5, 7) plus travel (30, -10) gives (35, -3).
            Assert.Equal(new Vector2(35f, -3f), item.Rect.anchoredPosition);
            Assert.True(ContentUGUI.IsDraging);

            // Entering to marks it as the drop target; on release the item is reparented there,
            // its y is reset to 0 and the static drag flag is cleared.
            to.OnPointerEnter(p);
            item.OnPointerUp(p);
            Assert.Same(to.transform, item.transform.parent);
            Assert.Equal(0f, item.Rect.anchoredPosition.y);
            Assert.True(item.GetComponent<Image>().raycastTarget);
            Assert.False(ContentUGUI.IsDraging);
            // Half a second later the container's renderer has faded to gray.
            EngineLoop.RunFrame(0.5f);
            Assert.Equal(Color.gray, to.GetComponent<Image>().canvasRenderer.GetColor());
        }
        finally
        {
            Object.DestroyImmediate(group.gameObject);
        }
    }

    [Fact]
    public void RaycastsFindTheFrontImageButPassThroughAGifImage()
    {
        var canvas = UiKit.Add<Canvas>("canvas");
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        var system = new GameObject("events").AddComponent<EventSystem>();
        var back = UiKit.Add<Image>("back", canvas.gameObject);
        var gif = UiKit.Add<GifImage>("gif", canvas.gameObject);
        back.rectTransform.sizeDelta = gif.rectTransform.sizeDelta = new Vector2(100f, 100f);
        var results = new List<RaycastResult>();
        try
        {
            // Both images are 100 by 100; at (20, -30) only back is returned although the gif was
            // added after it and sits in front, so the gif lets rays through.
            system.RaycastAll(new PointerEventData(system) { position = new Vector2(20f, -30f) }, results);
            Assert.Equal(new[] { back.gameObject }, results.ConvertAll(r => r.gameObject));

            // This point hits neither image; the empty list also relies on RaycastAll clearing the
            // results first.
            system.RaycastAll(new PointerEventData(system) { position = new Vector2(80f, 0f) }, results);
            Assert.Empty(results);
        }
        finally
        {
            Object.DestroyImmediate(canvas.gameObject);
            Object.DestroyImmediate(system.gameObject);
        }
    }

    [Fact]
    public void Vision2DContentClickSelectsItRedAndTurnsThePreviousOneWhite()
    {
        var a = UiKit.Add<Vision2DContent>("a");
        var b = UiKit.Add<Vision2DContent>("b");
        try
        {
            // Clicking selects in red, and clicking another turns the earlier one white, so one
            // selection is shared by all instances.
            a.OnPointerClick(UiKit.Pointer());
            Assert.Equal(Color.red, a.color);
            b.OnPointerClick(UiKit.Pointer());
            Assert.Equal(Color.white, a.color);
            Assert.Equal(Color.red, b.color);
        }
        finally
        {
            // Deselect b so the shared selection does not outlast these objects.
            b.Deselect();
            Object.DestroyImmediate(a.gameObject);
            Object.DestroyImmediate(b.gameObject);
        }
    }
}
