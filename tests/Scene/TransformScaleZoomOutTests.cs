/*
 * Checks that TransformScaleZoomOut shrinks its object over successive frames and, within four
 * frames of 0.1 s, deactivates the object and removes itself.
 */
using UnityEngine;
using Xunit;

public class TransformScaleZoomOutTests
{
    [Fact]
    public void TheObjectShrinksOverTimeThenHidesAndDropsTheScript()
    {
        var go = new GameObject("vanishing");
        var zoom = go.AddComponent<TransformScaleZoomOut>();
        EngineLoop.RunFrame(0.1f);
        float first = go.transform.localScale.x;
        EngineLoop.RunFrame(0.1f);
        // The scale is already below 1 after the first frame and smaller again after the second,
        // while the object is still active.
        Assert.True(go.transform.localScale.x < first && first < 1f);
        Assert.True(go.activeSelf);

        EngineLoop.RunFrame(0.1f);
        EngineLoop.RunFrame(0.1f);
        Assert.False(go.activeSelf);
        Assert.Null(go.GetComponent<TransformScaleZoomOut>());
        Object.DestroyImmediate(go);
    }
}
