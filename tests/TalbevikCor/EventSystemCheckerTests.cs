using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

[Collection("UnityEngine loop")]
public class EventSystemCheckerTests
{
    [Fact]
    public void ACanvasWithoutAnEventSystemGetsOneASecondLaterAndOnlyOne()
    {
        var canvas = new GameObject("canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<EventSystemChecker>();
        float start = Time.time;

        Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<EventSystem>() != null, 200, 0.05f));
        Assert.True(Time.time - start >= 1f);
        var created = Object.FindObjectOfType<EventSystem>();
        Assert.NotNull(created.GetComponent<StandaloneInputModule>());

        for (int i = 0; i < 40; i++) EngineLoop.RunFrame(0.05f);
        Assert.Single(Object.FindObjectsOfType<EventSystem>());

        Object.Destroy(canvas);
        Object.Destroy(created.gameObject);
        EngineLoop.RunFrame(0.05f);
    }
}
