/*
 * Assembles a VisionAssetBrowserWindow by hand. A preview prefab with a RawImage is put into the
 * window's non-public ds object, and a VisionSearchField goes into searchField. SetOn then fills
 * the window with two textures. Firing the keyword event with one name leaves only the preview
 * named after that texture active, and it shows that texture.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class AssetBrowserTests
{
    [Fact]
    public void TexturePreviewsTakeTheTextureNamesSoTheSearchKeepsOnlyTheMatchingOne()
    {
        var root = new GameObject("browser root");
        var search = UiKit.Add<VisionSearchField>("search", root);
        var window = UiKit.Add<VisionAssetBrowserWindow>("window", root);
        var prefab = UiKit.Add<VisionAssetPreview>("item", window.gameObject);
        UiKit.Add<RawImage>("image", prefab.gameObject);
        // ds is a private field, so its prefab is injected by reflection.
        var ds = window.GetType().GetField("ds", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(window);
        UiKit.Set(ds, "prefab", prefab);
        UiKit.Set(window, "searchField", search);
        // One frame runs the components' startup code before any items are set.
        EngineLoop.RunFrame(0.02f);

        var sky = new Texture2D(2, 2);
        window.SetOn(new[]
        {
            new ResourceContentTexture { DisplayName = "sky", texture = sky },
            new ResourceContentTexture { DisplayName = "grass", texture = new Texture2D(2, 2) },
        }, (ResourceContentTexture t) => { });
        EngineLoop.RunFrame(0.02f);
        search.OnKeyWordChanged.Invoke("sky");

        // Passing false skips inactive previews, so filtered-out items drop out; the prefab is a
        // child too and is excluded by hand.
        var shown = window.GetComponentsInChildren<VisionAssetPreview>(false).Where(p => p != prefab).ToArray();
        Assert.Equal("sky", Assert.Single(shown).name);
        Assert.Same(sky, shown[0].GetComponentInChildren<RawImage>().texture);
        Object.Destroy(root);
    }
}
