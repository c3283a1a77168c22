/*
 * Exercises font choice on a TextMeshProUGUI through GaldaNix_TextInfo.SetFontFile and the static
 * VisionFontCenter. Choosing a file builds a dynamic TMP_FontAsset named for the display name,
 * with a 2048-high atlas and one fallback, and raises OnValueChanged once. Choosing the same file
 * again, even under another display name, reuses that asset. GetFontRefer maps both the asset and
 * its source font back to the file path.
 */
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class TextFontChoiceTests
{
    [Fact]
    public void ChoosingAFontFileBuildsOneDynamicFontAssetPerFileNamedForDisplayAndFallingBackToTheDefault()
    {
        EditorAssets.Put();
        var file = Path.Combine(Path.GetTempPath(), "fontchoice_" + Path.GetRandomFileName() + ".ttf");
        // The file holds plain text, yet an asset is still built from the path.
        File.WriteAllText(file, "not really a font");
        var text = UiKit.Add<TextMeshProUGUI>("title");
        try
        {
            var info = new UnityFontInfo { DisplayName = "测试黑体", SourceFile = file };
            var prop = new GaldaNix_TextInfo(text);
            int changed = 0;
            prop.OnValueChanged += () => changed++;
            UiKit.Call(prop, "SetFontFile", info);
            var asset = text.font;
            Assert.Equal("测试黑体", asset.name);
            Assert.Equal(2048, asset.atlas.height);
            Assert.Single(asset.fallbackFontAssetTable);
            Assert.Equal(1, changed);

            // 同一文件再选: 同一个字体资源; 存盘时按字体找回文件
            UiKit.Call(prop, "SetFontFile", new UnityFontInfo { DisplayName = "别名", SourceFile = file });
            Assert.Same(asset, text.font);
            Assert.Equal(file, UiKit.Call(typeof(VisionFontCenter), "GetFontRefer", asset.sourceFontFile));
            Assert.Equal(file, UiKit.Call(typeof(VisionFontCenter), "GetFontRefer", asset));

            // 没有指定字体: 默认字体
            var data = Resources.Load("Data/Data");
            // An empty md5 yields the DefaultFont held by the Data/Data resource.
            Assert.Same(UiKit.Get(data, "DefaultFont"), UiKit.Call(typeof(VisionFontCenter), "CreateFontByMd5", ""));
            // An asset created here was never registered, so GetFontRefer returns an empty string
            // for it.
            Assert.Equal(string.Empty, UiKit.Call(typeof(VisionFontCenter), "GetFontRefer", ScriptableObject.CreateInstance<TMP_FontAsset>()));
        }
        finally
        {
            Object.DestroyImmediate(text.gameObject);
            File.Delete(file);
        }
    }
}
