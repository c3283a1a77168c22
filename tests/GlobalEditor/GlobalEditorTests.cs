using System.Reflection;
using UnityEngine;
using Xunit;

// The editor's input, tools and drag state, driven through the project's own classes.
[Collection("UnityEngine loop")]
public class GlobalEditorTests
{
    [Fact]
    public void TwoModifierHotkeyIsReadyOnlyWhileBothModifiersAreHeld()
    {
        var hotkey = new Hotkey(KeyCode.LeftControl, KeyCode.LeftShift, KeyCode.S);
        try
        {
            Input.SetKey(KeyCode.LeftControl, true);
            EngineLoop.RunFrame();
            Assert.False(hotkey.Ready());

            Input.SetKey(KeyCode.LeftShift, true);
            EngineLoop.RunFrame();
            Assert.True(hotkey.Ready());
        }
        finally
        {
            Input.SetKey(KeyCode.LeftControl, false);
            Input.SetKey(KeyCode.LeftShift, false);
            EngineLoop.RunFrame();
        }
    }

    [Fact]
    public void ViewControllerInputReportsHowFarTheMouseMovedThisFrame()
    {
        IViewControllerInput input = new ViewControllerInputUserInputil();
        Input.mousePosition = new Vector3(100, 100, 0);
        EngineLoop.RunFrame();
        _ = input.MouseSpeed;

        Input.mousePosition = new Vector3(130, 90, 0);
        EngineLoop.RunFrame();

        Assert.Equal(new Vector2(30, -10), input.MouseSpeed);
        Assert.Equal(new Vector2(130, 90), input.MousePositionv2);
    }

    [Fact]
    public void HelpButtonShowsWhileAltAndHAreHeldTogether()
    {
        var go = new GameObject("help");
        go.AddComponent<UserHoveredObject>();
        var anim = go.AddComponent<Animator>();
        var button = go.AddComponent<EditorHelpButton>();
        const BindingFlags field = BindingFlags.Instance | BindingFlags.NonPublic;
        typeof(EditorHelpButton).GetField("anim", field).SetValue(button, anim);
        typeof(EditorHelpButton).GetField("animParam", field).SetValue(button, "hide");
        try
        {
            Input.SetKey(KeyCode.H, true);
            Input.SetKey(KeyCode.LeftAlt, true);
            EngineLoop.RunFrame();
            Assert.Contains(anim.parameters, p => p.name == "hide");
            Assert.Equal(0f, anim.GetFloat("hide"));

            Input.SetKey(KeyCode.LeftAlt, false);
            EngineLoop.RunFrame();
            Assert.Equal(1f, anim.GetFloat("hide"));
        }
        finally
        {
            Input.SetKey(KeyCode.H, false);
            Input.SetKey(KeyCode.LeftAlt, false);
            Object.Destroy(go);
            EngineLoop.RunFrame();
        }
    }
}
