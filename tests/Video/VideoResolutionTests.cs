/*
 * Checks the resolution provider with a fixed 768x576 option and a Custom option in one toggle
 * group. Choosing Custom shows the object holding both size inputs, and GetVideoSize reads each
 * axis from its input, using the 768x576 value for any axis whose input is empty. Choosing the
 * fixed option hides the inputs again.
 */
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Res = RenderHeads.Media.AVProMovieCapture.CaptureBase.Resolution;

[Collection("UnityEngine loop")]
public class VideoResolutionTests
{
    [Fact]
    public void TheCustomOptionShowsTheSizeInputsAndTheVideoTakesTheTypedSizeWithTheDefaultForAnEmptyInput()
    {
        var go = new GameObject("resolution");
        go.SetActive(false);
        var provider = go.AddComponent<VideoOutputWindowResolutionProvider>();
        var group = go.AddComponent<ToggleGroup>();
        var options = new[] { new VideoOutputWindowResolutionProvider.resolutionToggle(Res._768x576),
                              new VideoOutputWindowResolutionProvider.resolutionToggle(Res.Custom) };
        for (int i = 0; i < options.Length; i++)
        {
            options[i].userType = 0;
            options[i].toggle = new GameObject(options[i].toggleName).AddComponent<Toggle>();
            options[i].toggle.transform.SetParent(go.transform);
            options[i].toggle.group = group;
        }
        var inputs = new GameObject("custom size");
        inputs.transform.SetParent(go.transform);
        var x = new GameObject("x").AddComponent<InputField>();
        var y = new GameObject("y").AddComponent<InputField>();
        x.transform.SetParent(inputs.transform);
        y.transform.SetParent(inputs.transform);
        UiKit.Set(provider, "toggles", options);
        UiKit.Set(provider, "inputx", x);
        UiKit.Set(provider, "inputy", y);
        // Activation and one frame come before any check; after them the first option is on and
        // the inputs are hidden.
        go.SetActive(true);
        EngineLoop.RunFrame();

        Assert.True(options[0].toggle.isOn);
        Assert.False(inputs.activeSelf);
        Assert.Equal(new Vector2Int(768, 576), provider.GetVideoSize());

        options[1].toggle.isOn = true;
        Assert.True(inputs.activeSelf);
        Assert.Equal(new Vector2Int(768, 576), provider.GetVideoSize());
        x.text = "640";
        // Worked case: x holding 640 with y still empty gives (640, 576), the empty y taking the
        // default 576.
        Assert.Equal(new Vector2Int(640, 576), provider.GetVideoSize());
        y.text = "360";
        Assert.Equal(new Vector2Int(640, 360), provider.GetVideoSize());

        options[0].toggle.isOn = true;
        Assert.False(inputs.activeSelf);
        Object.Destroy(go);
    }
}
