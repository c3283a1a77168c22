/*
 * Checks that among camera markers only the one hovered last shows its background. Entering b
 * turns a's background off, leaving a after that changes nothing, and leaving b turns b's off. The
 * first frame confirms the background starts hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class CameraFlagHoverTests
{
    /// <summary>
    /// The background field is set while the object is inactive, so it is in place before the
    /// marker's Awake and OnEnable run.
    /// </summary>
    static (Timeline_CameraFlagStatable, Image) Marker(string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.SetActive(false);
        var marker = go.AddComponent<Timeline_CameraFlagStatable>();
        var bg = UiKit.Add<Image>("bg", go);
        UiKit.Set(marker, "bgGraphic", bg);
        go.SetActive(true);
        return (marker, bg);
    }

    [Fact]
    public void OnlyTheLastHoveredCameraMarkerIsHighlighted()
    {
        var (a, bgA) = Marker("a");
        var (b, bgB) = Marker("b");
        try
        {
            // One frame lets the markers start up, after which no background is shown yet.
            EngineLoop.RunFrame(0.02f);
            Assert.False(bgA.enabled);

            a.OnPointerEnter(UiKit.Pointer());
            Assert.True(bgA.enabled);
            b.OnPointerEnter(UiKit.Pointer());
            Assert.False(bgA.enabled);
            Assert.True(bgB.enabled);
            // 离开已被替换的标记不影响当前的高亮
            a.OnPointerExit(UiKit.Pointer());
            Assert.True(bgB.enabled);
            b.OnPointerExit(UiKit.Pointer());
            Assert.False(bgB.enabled);
        }
        finally
        {
            Object.DestroyImmediate(a.gameObject);
            Object.DestroyImmediate(b.gameObject);
        }
    }
}
