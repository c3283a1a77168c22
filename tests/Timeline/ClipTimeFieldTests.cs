/*
 * Builds a VisionClipTimeField with from, to and length inputs and checks that editing one field
 * recomputes the others. Each private field is set by reflection to a VisionClipTimeFieldInput on
 * the same object as its InputField. The panel stays inactive until all fields and the submit
 * button are set, so it activates with everything wired.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ClipTimeFieldTests
{
    static InputField Input(VisionClipTimeField panel, string field)
    {
        var go = new GameObject(field);
        var input = go.AddComponent<InputField>();
        var time = go.AddComponent<VisionClipTimeFieldInput>();
        typeof(VisionClipTimeField).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(panel, time);
        return input;
    }

    [Fact]
    public void FromToAndLengthFieldsAgreeWhateverIsTyped()
    {
        var go = new GameObject("clip time");
        go.SetActive(false);
        var panel = go.AddComponent<VisionClipTimeField>();
        var from = Input(panel, "from");
        var to = Input(panel, "to");
        var length = Input(panel, "length");
        UiKit.Set(panel, "submitButton", new GameObject("ok").AddComponent<Button>());
        go.SetActive(true);
        EngineLoop.RunFrame();

        // ';' and ',' typed as separators become ':' and '.'
        from.text = "1;30,5";
        Assert.Equal("1:30.5", from.text);
        from.onEndEdit.Invoke(from.text);
        Assert.Equal("1:33.706", to.text);

        // an end before the start leaves the shortest length, 0.1 s
        to.onEndEdit.Invoke("1:00");
        // An end of 1:00 is before the start of 1:30.5, so the end becomes 1:30.5 + 0.1 = 1:30.6.
        Assert.Equal("1:30.6", to.text);
        Assert.Equal("0.1", length.text);

        length.onEndEdit.Invoke("2");
        // A length of 2 keeps from and sets to = 1:30.5 + 2 = 1:32.5.
        Assert.Equal("1:32.5", to.text);
        Assert.Equal("1:30.5", from.text);
        Object.Destroy(go);
    }
}
