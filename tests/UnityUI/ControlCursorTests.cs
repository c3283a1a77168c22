/*
 * Tests SpecialCursorForUIControls. Entering a control puts it in control with a pointing hand, or
 * with a stop hand once the control is not interactable. When the pointer enters one control
 * before leaving another, the newer one keeps control.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ControlCursorTests
{
    [Fact]
    public void OverAControlTheCursorIsAPointingHandOrAStopHandWhenDisabledAndTheLastEnteredControlLeads()
    {
        var a = UiKit.Add<Button>("a");
        var cursorA = a.gameObject.AddComponent<SpecialCursorForUIControls>();
        var b = UiKit.Add<Toggle>("b");
        var cursorB = b.gameObject.AddComponent<SpecialCursorForUIControls>();
        try
        {
            EngineLoop.RunFrame(0.02f);
            cursorA.OnPointerEnter(UiKit.Pointer());
            Assert.True(cursorA.InControl);
            Assert.Equal(CursorType.Hand_Point, cursorA.GetCursor());
            a.interactable = false;
            Assert.Equal(CursorType.Hand_Stop, cursorA.GetCursor());

            // 先进入 b 再离开 a: b 仍在控制
            cursorB.OnPointerEnter(UiKit.Pointer());
            cursorA.OnPointerExit(UiKit.Pointer());
            Assert.True(cursorB.InControl);
            Assert.False(cursorA.InControl);
            // Leaving the last entered control leaves none in control.
            cursorB.OnPointerExit(UiKit.Pointer());
            Assert.False(cursorB.InControl);
        }
        finally
        {
            Object.DestroyImmediate(a.gameObject);
            Object.DestroyImmediate(b.gameObject);
        }
    }
}
