/*
 * Each test builds one UI script with its serialized fields set through UiKit, drives it by
 * activation, property sets, direct handler calls or frames of the shared engine loop, and checks
 * the visible result. Covered are toggle-driven show and hide, group alpha with exclusion and
 * fading, tinting by button state, a colour following a toggle, percent text and click forwarding.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

// The project's UI scripts on the UI stand-in. The engine is one static loop, so these share its collection.
[Collection("UnityEngine loop")]
public class UiJobsTests
{
    [Fact]
    public void ToggleOptionsShowsTheOnObjectsOnlyWhileItsToggleIsOn()
    {
        var root = new GameObject("options");
        root.SetActive(false);
        var options = root.AddComponent<ToggleOptions>();
        var on = new GameObject("on");
        var off = new GameObject("off");
        // The Toggle is read from root right after ToggleOptions is added, so adding ToggleOptions
        // brings one along.
        UiKit.Set(options, "toggle", root.GetComponent<Toggle>());
        UiKit.Set(options, "On", new[] { on });
        UiKit.Set(options, "Off", new[] { off });
        try
        {
            root.SetActive(true);
            // Activation applies the toggle's off state: On objects hidden, Off objects shown.
            Assert.False(on.activeSelf);
            Assert.True(off.activeSelf);

            root.GetComponent<Toggle>().OnPointerClick(UiKit.Pointer());
            Assert.True(on.activeSelf);
            Assert.False(off.activeSelf);
        }
        finally
        {
            Object.DestroyImmediate(root);
            Object.DestroyImmediate(on);
            Object.DestroyImmediate(off);
        }
    }

    [Fact]
    public void AlphaGraphicGroupSnapsNearlyOpaqueToOneAndSkipsExcludedGraphics()
    {
        var group = UiKit.Add<AlphaGraphicGroup>("group");
        var a = UiKit.Add<Image>("a", group.gameObject);
        var b = UiKit.Add<Image>("b", group.gameObject);
        b.color = new Color(1f, 0f, 0f, 0.2f);
        group.Exclude.Add(b);
        try
        {
            // 0.998 is stored as given, yet a gets alpha 1 because a nearly opaque value snaps up
            // when applied, while excluded b keeps 0.2.
            group.Alpha = 0.998f;
            Assert.Equal(0.998f, group.Alpha);
            Assert.Equal(1f, a.color.a);
            Assert.Equal(0.2f, b.color.a);
        }
        finally
        {
            Object.DestroyImmediate(group.gameObject);
        }
    }

    [Fact]
    public void AlphaGraphicGroupFadeTweensTheRendererAlphaOverFramesAndKeepsTheColour()
    {
        var group = UiKit.Add<AlphaGraphicGroup>("group");
        var image = UiKit.Add<Image>("a", group.gameObject);
        group.Fade = true;
        group.FadeDuration = 0.5f;
        try
        {
            EngineLoop.RunFrame(0.25f);
            group.Alpha = 0f;
            // The colour's own alpha stays 1 below, so the fade works on the renderer alpha: 0.5
            // right after the set, and 0 once another 0.25 s frame of the 0.5 s fade has passed.
            Assert.Equal(0.5f, image.canvasRenderer.GetColor().a, 3);
            EngineLoop.RunFrame(0.25f);
            Assert.Equal(0f, image.canvasRenderer.GetColor().a, 3);
            Assert.Equal(1f, image.color.a);
        }
        finally
        {
            Object.DestroyImmediate(group.gameObject);
        }
    }

    [Fact]
    public void ButtonColorTintsItsGraphicPerStateAndLeavesItForAnUnknownState()
    {
        var image = UiKit.Add<Image>("button");
        var handle = image.gameObject.AddComponent<ButtonColor>();
        try
        {
            handle.Handler(ButtonStates.Disabled);
            // Disabled is grey 200 at half alpha; Normal below is opaque grey 189.
            Assert.Equal(new Color(200 / 255f, 200 / 255f, 200 / 255f, 0.5f), image.color);
            handle.Handler(ButtonStates.Normal);
            Assert.Equal((Color)new Color32(189, 189, 189, 255), image.color);
            // 42 names no state, and the colour stays what Normal set.
            handle.Handler((ButtonStates)42);
            Assert.Equal((Color)new Color32(189, 189, 189, 255), image.color);
        }
        finally
        {
            Object.DestroyImmediate(image.gameObject);
        }
    }

    [Fact]
    public void UserToggleColorFollowsTheParentToggleEveryFrame()
    {
        var toggle = UiKit.Add<Toggle>("toggle");
        var colour = UiKit.Add<Image>("check", toggle.gameObject).gameObject.AddComponent<UserToggleColor>();
        var image = colour.GetComponent<Image>();
        try
        {
            // The check image is a child of the toggle; each frame picks OffColor or OnColor from
            // the toggle's isOn.
            EngineLoop.RunFrame(0.03125f);
            Assert.Equal(colour.OffColor, image.color);
            toggle.isOn = true;
            EngineLoop.RunFrame(0.03125f);
            Assert.Equal(colour.OnColor, image.color);
        }
        finally
        {
            Object.DestroyImmediate(toggle.gameObject);
        }
    }

    [Fact]
    public void UserToggleColorWithoutAToggleRemovesItself()
    {
        var colour = UiKit.Add<Image>("alone").gameObject.AddComponent<UserToggleColor>();
        var go = colour.gameObject;
        try
        {
            // With no Toggle above it, the component is gone after one frame.
            EngineLoop.RunFrame(0.03125f);
            Assert.Null(go.GetComponent<UserToggleColor>());
        }
        finally
        {
            Object.DestroyImmediate(go);
        }
    }

    [Fact]
    public void SliderProgressTextsShowTheFractionAsAPercentWithOneDecimal()
    {
        var behaviour = UiKit.Add<Text>("progress").gameObject.AddComponent<SliderProgressTextBehaviour>();
        // SliderProgressTextComponent is itself the Text, while the behaviour writes to a Text
        // beside it.
        var component = UiKit.Add<SliderProgressTextComponent>("progress2");
        try
        {
            // 0.4567 is 45.67 percent, shown as 45.7%; 1.5 gives 150.0%, so values above 1 are not
            // capped.
            behaviour.SetProgress(0.4567f);
            Assert.Equal("45.7%", behaviour.GetComponent<Text>().text);
            component.SetProgress(1.5f);
            Assert.Equal("150.0%", component.text);
        }
        finally
        {
            Object.DestroyImmediate(behaviour.gameObject);
            Object.DestroyImmediate(component.gameObject);
        }
    }

    [Fact]
    public void UserInteractableItemForwardsAClickOfAnyButtonSentThroughTheEventSystem()
    {
        var item = UiKit.Add<UserInteractableItem>("item");
        int clicks = 0;
        item.onPointerClick.AddListener(() => clicks++);
        try
        {
            // Sent through ExecuteEvents with the right button, the click still counts; Execute
            // returns true because a handler ran.
            Assert.True(ExecuteEvents.Execute(item.gameObject, UiKit.Pointer(PointerEventData.InputButton.Right), ExecuteEvents.pointerClickHandler));
            Assert.Equal(1, clicks);
            item.enabled = false;
            // Once disabled, ExecuteEvents finds no active handler, returns false and the count
            // stays at 1.
            Assert.False(ExecuteEvents.Execute(item.gameObject, UiKit.Pointer(), ExecuteEvents.pointerClickHandler));
            Assert.Equal(1, clicks);
        }
        finally
        {
            Object.DestroyImmediate(item.gameObject);
        }
    }
}
