using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class TimeLineGridDrawerTests
{
    private static (float x, float alpha)[] Lines(TimeLineStepLinesDrawer drawer)
    {
        var lines = (Array)UiKit.Get(drawer, "Lines");
        var type = lines.GetType().GetElementType();
        return lines.Cast<object>().Select(l => (((Vector3)type.GetField("Start").GetValue(l)).x, ((Color)type.GetField("Color").GetValue(l)).a)).ToArray();
    }

    [Fact]
    public void TheGridDrawsALineEverySpacingAcrossTheScreenFadingTheFineOnesAndDroppingTheFinestWhenCrowded()
    {
        var drawer = new GameObject("lines").AddComponent<TimeLineStepLinesDrawer>();
        var grid = drawer.gameObject.AddComponent<TimeLineGridDrawer>();
        UiKit.Set(grid, "drawer", drawer);
        grid.Color = Color.white;
        grid.spacing = 15;
        EngineLoop.RunFrame();

        // (1920 - 250) / 15 = 111 lines, every one strong enough for full alpha.
        var lines = Lines(drawer);
        Assert.Equal(111, lines.Length);
        Assert.Equal(15f, lines[1].x);
        Assert.All(lines, l => Assert.Equal(0.8f, l.alpha, 4));

        // At 0.5 px the fine lines fade by a fifth per level, and with no levels allowed below the
        // crowding level (4) only the lines on multiples of 5^4 are kept.
        grid.spacing = 0.5f;
        grid.allowLevel = 0;
        EngineLoop.RunFrame(0.02f); // FixedUpdate redraws
        Assert.Equal(new[] { 312.5f, 625f, 937.5f, 1250f, 1562.5f }, Lines(drawer).Select(l => l.x));
        grid.allowLevel = 4;
        EngineLoop.RunFrame(0.02f);
        var all = Lines(drawer);
        Assert.Equal(0.5f / 3 * 0.8f, all[1].alpha, 4);
        Assert.Equal(2.5f / 3 * 0.8f, all[5].alpha, 4);
        UnityEngine.Object.DestroyImmediate(drawer.gameObject);
    }
}
