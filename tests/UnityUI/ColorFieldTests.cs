/*
 * Tests that ColorField turns a mouse drag that starts inside its rect into a position normalized
 * to 0..1 and clamped at the edges. It also checks that the base image shows the base colour at
 * full alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ColorFieldTests
{
    [Fact]
    public void ThePointerFollowsADragThatStartedInsideAndStaysInTheField()
    {
        var field = UiKit.Add<ColorField>("sv");
        field.transform.position = new Vector3(300, 300, 0);
        ((RectTransform)field.transform).sizeDelta = new Vector2(200, 100);
        var pointer = UiKit.Add<Image>("pointer", field.gameObject);
        UiKit.Set(field, "colorPointer", pointer);
        var baseImage = UiKit.Add<Image>("base", field.gameObject);
        UiKit.Set(field, "baseColorImage", baseImage);
        field.SetBaseColor(new Color(1, 0, 0, 0.2f));
        EngineLoop.RunFrame();

        try
        {
            Input.mousePosition = new Vector3(350, 275, 0);
            Input.SetMouseButton(0, true);
            EngineLoop.RunFrame();
            // The 200 by 100 field centred on (300,300) spans x 200..400 and y 250..350, so
            // (350,275) gives (150/200, 25/100) = (0.75, 0.25).
            Assert.Equal(new Vector2(0.75f, 0.25f), field.ColorPosition);
            // Past the right edge: the pointer stops on it.
            Input.mousePosition = new Vector3(900, 275, 0);
            EngineLoop.RunFrame();
            Assert.Equal(new Vector2(1f, 0.25f), field.ColorPosition);
        }
        finally
        {
            Input.SetMouseButton(0, false);
        }
        EngineLoop.RunFrame();
        Assert.Equal(new Color(1, 0, 0, 1), baseImage.color);
        Object.DestroyImmediate(field.gameObject);
    }
}
