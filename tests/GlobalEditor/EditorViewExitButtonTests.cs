/*
 * Builds an exit button with a label and an icon, sets its text and checks that its width is the
 * label plus fixed padding and the icon. It then clicks the button twice and checks that the exit
 * callback runs once and the button hides itself.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class EditorViewExitButtonTests
{
    [Fact]
    public void AnExitButtonFitsItsLabelAndLeavesTheViewOnceWhenClicked()
    {
        var button = UiKit.Add<Button>("exit");
        var exit = button.gameObject.AddComponent<EditorViewExitButton>();
        var label = UiKit.Add<Text>("label", button.gameObject);
        var icon = UiKit.Add<Image>("icon", button.gameObject);
        UiKit.Set(exit, "txtComponent", label);
        UiKit.Set(exit, "icon", icon);
        int left = 0;
        try
        {
            icon.rectTransform.sizeDelta = new Vector2(32, 32);
            // The callback counts exits, so a second click that also ran it would show as 2.
            UiKit.Set(exit, "callback", (System.Action)(() => left++));
            UiKit.Call(exit, "SetLabel", "退出镜头编辑");
            UiKit.Call(exit, "DoLast");
            Assert.True((bool)UiKit.Call(exit, "CheckLabel", "退出镜头编辑"));
            // With a 32-wide icon the expected width is 20 + 32 + 10 plus the label's preferred
            // width, compared to three decimals.
            Assert.Equal(20 + 32 + 10 + label.preferredWidth, exit.Rect.sizeDelta.x, 3);

            button.onClick.Invoke();
            button.onClick.Invoke();
            Assert.Equal(1, left);
            Assert.False(button.gameObject.activeSelf);
        }
        finally { Object.DestroyImmediate(button.gameObject); }
    }
}
