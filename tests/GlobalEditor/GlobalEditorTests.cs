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
}
