/*
 * Checks that VisionHandleBase gives every child MeshRenderer the colour of its current state. The
 * parts show the normal colour after the first frame, then the entered, hold and disabled colours
 * as the matching methods are called.
 */
using UnityEngine;
using Xunit;

public class VisionHandleBaseTests
{
    [Fact]
    public void EveryPartOfTheHandleTakesTheColourOfItsState()
    {
        var handle = new GameObject("axis").AddComponent<VisionHandleBase>();
        handle.normal = Color.red;
        handle.entered = Color.yellow;
        handle.hold = Color.white;
        handle.disabled = Color.gray;
        var shared = new Material(Shader.Find("Standard")) { color = Color.black };
        var parts = new MeshRenderer[2];
        for (int i = 0; i < 2; i++)
        {
            var part = new GameObject("part" + i);
            part.transform.SetParent(handle.transform, false);
            parts[i] = part.AddComponent<MeshRenderer>();
            parts[i].sharedMaterial = shared;
        }
        // The normal colour only appears once a frame has run.
        EngineLoop.RunFrame();
        // Reading material gives each renderer its own instance, so the colour is checked per
        // part.
        Assert.All(parts, p => Assert.Equal(Color.red, p.material.color));

        handle.OnEnter();
        Assert.All(parts, p => Assert.Equal(Color.yellow, p.material.color));
        handle.OnHold();
        Assert.All(parts, p => Assert.Equal(Color.white, p.material.color));
        handle.OnDisabled();
        Assert.All(parts, p => Assert.Equal(Color.gray, p.material.color));
        // Each part colours its own copy; the shared material is left as it was.
        Assert.Equal(Color.black, shared.color);
        Object.DestroyImmediate(handle.gameObject);
    }
}
