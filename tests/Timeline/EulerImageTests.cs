/*
 * Checks that an EulerImage with a grid-shader material passes its width-based line threshold, its
 * line count and its colour to the rendering material, with a transparent white fill. An
 * EulerImage left on the default UI material gets no line count.
 */
using UnityEngine;
using Xunit;

public class EulerImageTests
{
    [Fact]
    public void TheRulerSetsItsGridMaterialFromItsWidthAndLineCountButLeavesTheDefaultUiMaterialAlone()
    {
        var ruler = UiKit.Add<EulerImage>("ruler");
        ((RectTransform)ruler.transform).sizeDelta = new Vector2(200, 20);
        ruler.color = Color.cyan;
        var plain = UiKit.Add<EulerImage>("plain");
        // As the prefab gives it: a material on the grid shader.
        ruler.material = new Material(Shader.Find("vision/LineGridShader"));
        EngineLoop.RunFrame();

        var material = ruler.materialForRendering;
        // 1 px lines, 10 of them on 200 px: threshold 0.05
        Assert.Equal(0.05f, material.GetFloat("_threshold"), 5);
        Assert.Equal(10f, material.GetFloat("_lineCount"));
        Assert.Equal(Color.cyan, material.GetColor("_Color"));
        Assert.Equal(new Color(1, 1, 1, 0), material.GetColor("_Fill"));
        // The plain image has no material assigned, so its rendering material reports 0 for
        // _lineCount.
        Assert.Equal(0f, plain.materialForRendering.GetFloat("_lineCount"));
        Object.DestroyImmediate(ruler.gameObject);
        Object.DestroyImmediate(plain.gameObject);
    }
}
