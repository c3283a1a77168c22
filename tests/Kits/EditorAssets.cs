/*
 * Builds one EditorConfig per process, puts the three objects that PanelAssets makes into its
 * NamedAssets, and registers the config as the Resources entry Data/Data. PanelAssets can also be
 * called on its own, and it builds a new set on each call.
 */
using UnityEngine;
using UnityEngine.UI;

static class EditorAssets
{
    /// <summary>
    /// Makes Put run only once, so any later call keeps the config that is already registered.
    /// </summary>
    static bool assetsPut;
    // the editor's asset table (Resources "Data/Data") with the badges and the hint a resource panel instantiates
    public static void Put()
    {
        if (assetsPut) return;
        assetsPut = true;
        var config = ScriptableObject.CreateInstance<Vision.Config.EditorConfig>();
        UiKit.Set(config, "NamedAssets", PanelAssets());
        Resources.Put("Data/Data", config);
    }

    // the badges and the hint a resource panel instantiates
    public static Object[] PanelAssets()
    {
        // Each serialized field of the downloadable dot gets its own object, and each object is
        // added with the dot's object, the bar or the background as its parent argument.
        var dot = UiKit.Add<RemoteResourceDownloadableDot>("downloadableDot");
        var bar = UiKit.Add<RectTransform>("bar", dot.gameObject);
        var background = UiKit.Add<Image>("background", bar.gameObject);
        UiKit.Set(dot, "not_downloaded", UiKit.Add<Image>("not", dot.gameObject));
        UiKit.Set(dot, "downloadingGraphicBackground", background);
        UiKit.Set(dot, "downloadingGraphic", UiKit.Add<Image>("fill", background.gameObject));
        UiKit.Set(dot, "previewButton", UiKit.Add<Button>("preview", dot.gameObject));
        var business = UiKit.Add<RemoteResourceBusinessDot>("businessDot");
        var tips = new GameObject("_empty_resource_tips", typeof(RectTransform));
        return new Object[] { dot.gameObject, business.gameObject, tips };
    }
}
