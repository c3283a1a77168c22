/*
 * Checks that the auto-size panel sets its height from its active children only after SetDirty,
 * and only on the next frame. Two 40-high rows at y 0 and y -40 give 80. Hiding the lower row
 * changes nothing until SetDirty and another frame, after which the height is 40.
 */
using TalbevikCor.Unity;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class AutoSizePanelTests
{
    /// <summary>
    /// Makes a row 100 wide at the given local y; SetParent with false keeps these local values
    /// instead of converting from world space.
    /// </summary>
    private static RectTransform Child(Transform parent, float y, float height)
    {
        var rt = (RectTransform)new GameObject("row", typeof(RectTransform)).transform;
        rt.SetParent(parent, false);
        rt.sizeDelta = new Vector2(100, height);
        rt.localPosition = new Vector3(0, y, 0);
        return rt;
    }

    [Fact]
    public void AfterSetDirtyTheHeightFollowsTheShownChildrenOnTheNextFrame()
    {
        var panel = new GameObject("panel", typeof(RectTransform));
        var auto = panel.AddComponent<AutoSizePanel>();
        Child(panel.transform, 0, 40);
        var lower = Child(panel.transform, -40, 40);
        auto.SetDirty();
        EngineLoop.RunFrame(0.02f);
        Assert.Equal(80f, ((RectTransform)panel.transform).sizeDelta.y, 3);

        lower.gameObject.SetActive(false);
        // Without SetDirty a frame leaves the stale height in place.
        EngineLoop.RunFrame(0.02f);
        Assert.Equal(80f, ((RectTransform)panel.transform).sizeDelta.y, 3);
        auto.SetDirty();
        EngineLoop.RunFrame(0.02f);
        Assert.Equal(40f, ((RectTransform)panel.transform).sizeDelta.y, 3);
        Object.Destroy(panel);
    }
}
