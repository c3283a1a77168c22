using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class FontSelectorListTests
{
    [Fact]
    public void TheSelectorListsTheBundledFontsAndAPickedOneGoesToTheText()
    {
        EditorAssets.Put();
        string cwd = Environment.CurrentDirectory;
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "jobs24_" + Path.GetRandomFileName())).FullName;
        string fonts = Directory.CreateDirectory(Path.Combine(dir, "Data_RT", "Fonts")).FullName;
        File.WriteAllBytes(Path.Combine(fonts, "楷体.ttf"), new byte[4]);
        File.WriteAllBytes(Path.Combine(fonts, "Serif.otf"), new byte[4]);
        var setting = Vision.MovieDirector.Editor.Setting;
        bool system = setting.UsingSystemFontOs;
        setting.UsingSystemFontOs = false;
        Environment.CurrentDirectory = dir;
        var enumerator = UiKit.Add<VAeditorFontEnumerator>("font enumerator");
        var selector = UiKit.Add<VAeditorFontSelector>("font selector");
        var layout = UiKit.Add<GridLayoutGroup>("layout", selector.gameObject);
        var text = UiKit.Add<TextMeshProUGUI>("title");
        try
        {
            UiKit.Set(selector, "layout", layout);
            UiKit.Set(selector, "closeMask", UiKit.Add<Button>("mask", selector.gameObject));
            EngineLoop.RunUntil(() => layout.transform.childCount == 3, 100);
            var items = layout.GetComponentsInChildren<Button>(true).Where(b => b.gameObject.activeSelf).ToArray();
            Assert.Equal(new[] { "Serif.otf_en", "楷体.ttf_en" }, items.Select(b => b.name).OrderBy(n => n, StringComparer.Ordinal));

            // the text's font row opens the selector with the text's property as the one to set
            var property = new GaldaNix_TextInfo(text);
            UiKit.Call(selector, "SetOn", (Action<UnityFontInfo>)(info => UiKit.Call(property, "SetFontFile", info)));
            items.Single(b => b.name.StartsWith("楷体")).onClick.Invoke();
            Assert.Equal("楷体.ttf", text.font.name);
            Assert.False(selector.gameObject.activeSelf);
        }
        finally
        {
            Environment.CurrentDirectory = cwd;
            setting.UsingSystemFontOs = system;
            UnityEngine.Object.DestroyImmediate(selector.gameObject);
            UnityEngine.Object.DestroyImmediate(enumerator.gameObject);
            UnityEngine.Object.DestroyImmediate(text.gameObject);
            Directory.Delete(dir, true);
        }
    }
}
