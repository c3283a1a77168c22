/*
 * Checks the downloadable dot. SetLoading(true) shows the progress background and hides the
 * not-downloaded mark, SetProgress sets the fill amount, and DownloadStateBar(false) hides the bar
 * that holds both.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class DownloadableDotTests
{
    [Fact]
    public void LoadingShowsTheFillInsteadOfTheNotDownloadedMarkAndTheBarHidesBoth()
    {
        var dot = UiKit.Add<RemoteResourceDownloadableDot>("dot");
        var notDownloaded = UiKit.Add<Image>("not", dot.gameObject);
        var bar = UiKit.Add<RectTransform>("bar", dot.gameObject);
        var background = UiKit.Add<Image>("background", bar.gameObject);
        var fill = UiKit.Add<Image>("fill", background.gameObject);
        UiKit.Set(dot, "not_downloaded", notDownloaded);
        UiKit.Set(dot, "downloadingGraphicBackground", background);
        UiKit.Set(dot, "downloadingGraphic", fill);

        dot.SetLoading(true);
        dot.SetProgress(0.4f);

        Assert.True(background.gameObject.activeSelf);
        Assert.False(notDownloaded.gameObject.activeSelf);
        Assert.Equal(0.4f, fill.fillAmount);

        dot.DownloadStateBar(false);
        Assert.False(bar.gameObject.activeSelf);
        // fill is a grandchild of bar, so it is inactive in the hierarchy once bar is off, even
        // though its own activeSelf is unchanged.
        Assert.False(fill.gameObject.activeInHierarchy);
    }
}
