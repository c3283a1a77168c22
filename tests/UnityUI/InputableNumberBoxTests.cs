/*
 * Checks UINumberBoxInputableF with a range given as 2 then 0, which it treats as 0 to 2. It
 * starts at the default 1 and steps by 0.5, and the add button stops at 2. Typed text is clamped
 * and shown with two decimals, text that is no number leaves the value as it is, and the reset
 * button restores the default.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class InputableNumberBoxTests
{
    [Fact]
    public void TheButtonsStepTheValueWithinItsRangeAndTypedTextIsClampedOrIgnored()
    {
        var go = new GameObject("box");
        go.SetActive(false);
        var box = go.AddComponent<UINumberBoxInputableF>();
        var add = new GameObject("add").AddComponent<UIButton>();
        var reset = new GameObject("reset").AddComponent<UIButton>();
        box.valueInputField = new GameObject("text").AddComponent<InputField>();
        // the range may be given high first
        UiKit.Set(box, "m_MinValue", 2f);
        UiKit.Set(box, "m_MaxValue", 0f);
        UiKit.Set(box, "m_DefaultValue", 1f);
        UiKit.Set(box, "m_Step", 0.5f);
        UiKit.Set(box, "__add", add);
        UiKit.Set(box, "__setDefault", reset);
        // The fields are set while the object is inactive, so the box reads them when it wakes.
        go.SetActive(true);
        EngineLoop.RunFrame();
        Assert.Equal(1f, box.Value);
        Assert.Equal("1.00", box.valueInputField.text);

        add.OnClick.Invoke();
        add.OnClick.Invoke();
        add.OnClick.Invoke();
        // 1 + 0.5 + 0.5 reaches 2, and the third step is clamped there.
        Assert.Equal(2f, box.Value);

        box.valueInputField.onEndEdit.Invoke("-3");
        Assert.Equal(0f, box.Value);
        Assert.Equal("0.00", box.valueInputField.text);
        box.valueInputField.onEndEdit.Invoke("abc");
        Assert.Equal(0f, box.Value);

        reset.OnClick.Invoke();
        Assert.Equal(1f, box.Value);
        Object.Destroy(go);
    }
}
