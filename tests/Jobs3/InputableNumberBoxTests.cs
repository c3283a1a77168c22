using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class InputableNumberBoxTests
{
    static void Set(object o, string field, object value)
    {
        for (var t = o.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) { f.SetValue(o, value); return; }
        }
        throw new System.MissingFieldException(field);
    }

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
        Set(box, "m_MinValue", 2f);
        Set(box, "m_MaxValue", 0f);
        Set(box, "m_DefaultValue", 1f);
        Set(box, "m_Step", 0.5f);
        Set(box, "__add", add);
        Set(box, "__setDefault", reset);
        go.SetActive(true);
        EngineLoop.RunFrame();
        Assert.Equal(1f, box.Value);
        Assert.Equal("1.00", box.valueInputField.text);

        add.OnClick.Invoke();
        add.OnClick.Invoke();
        add.OnClick.Invoke();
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
