using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class UserSwitchTextTests
{
    [Fact]
    public void AClickFlipsTheStateAndTheTextFollowsOnTheNextFrame()
    {
        var go = new GameObject("switch");
        var text = go.AddComponent<Text>();
        var sw = go.AddComponent<UserSwitchText>();
        sw.TrueStateMonoTxt = "on";
        sw.FalseStateMonoTxt = "off";
        EngineLoop.RunFrame(0.02f);
        Assert.Equal("off", text.text);

        sw.OnPointerClick(new PointerEventData(null));
        Assert.True(sw.State);
        EngineLoop.RunFrame(0.02f);
        Assert.Equal("on", text.text);
    }
}
