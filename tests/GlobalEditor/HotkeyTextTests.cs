/*
 * Checks the text that a CMDKey built by its static Create method produces: the held keys in
 * order, each followed by '+', then the firing key, or just the key when nothing is held.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class HotkeyTextTests
{
    static string Key(KeyCode code, params KeyCode[] held) => UiKit.Call(typeof(CMDKey), "Create", code, held).ToString();

    [Fact]
    public void AHotkeyReadsAsItsHeldKeysThenTheKeyThatFires()
    {
        Assert.Equal("LeftControl+C", Key(KeyCode.C, KeyCode.LeftControl));
        Assert.Equal("LeftControl+LeftShift+S", Key(KeyCode.S, KeyCode.LeftControl, KeyCode.LeftShift));
        Assert.Equal("Q", Key(KeyCode.Q));
    }
}
