using UnityEngine;
using Xunit;

// The project's scripts that use UnityEngine.SceneManagement, driven by the stand-in's frame loop.
[Collection("UnityEngine loop")]
public class SceneJobsTests
{
    [Fact]
    public void MarkAsDestroyRemovesItsObjectOnceItStarts()
    {
        var go = new GameObject("marked");
        go.AddComponent<_T_MarkAsDestroy>();
        Assert.True(go);

        EngineLoop.RunFrame(0.02f);

        Assert.False(go);
    }
}
