/*
 * Turns Unity fonts into TextMeshPro font assets and caches them under a string key, which is
 * either a font name or a source file path. Each new asset is a dynamic SDF asset whose fallback
 * is the default font from Global.Data. GetFontRefer does the reverse lookup and returns the key
 * under which an asset, or its source Font, was cached. CreateFontByMd5 resolves an md5 to a file
 * through the current scene. It falls back to the default font when the md5 is empty or the file
 * is missing.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;

using TMPro;

using UnityEngine;
using UnityEngine.TextCore.LowLevel;

using Font = UnityEngine.Font;

public class VisionFontCenter
{
    private static Dictionary<string, TMP_FontAsset> fontMaps = new Dictionary<string, TMP_FontAsset>();

    internal static TMP_FontAsset DefaultFont
    {
        get { return Global.Data?.DefaultFont; }
    }

    internal static TMP_FontAsset GetTMProFont(string fontName)
    {
        if (!fontMaps.ContainsKey(fontName))
        {
            Font f = new Font(fontName);
            TMP_FontAsset fontAsset = CreateFont(f);
            fontMaps.Add(fontName, fontAsset);
        }
        return fontMaps[fontName];
    }

    internal static TMP_FontAsset GetTMProFont(UnityFontInfo info)
    {
        // Looks up by display name first, then by source path, but caches new assets under the
        // source path only.
        if (fontMaps.ContainsKey(info.DisplayName))
            return fontMaps[info.DisplayName];
        if(fontMaps.ContainsKey(info.SourceFile))
            return fontMaps[info.SourceFile];

        string sp = info.SourceFile;
        Font f = new Font(sp);
        f.name = info.DisplayName;
        TMP_FontAsset fontAsset = CreateFont(f);
        fontMaps.Add(sp, fontAsset);
        return fontAsset;
    }

    internal static string GetFontRefer(Font font)
    {
        if (font == null) return string.Empty;
        return fontMaps.Where(kvp => kvp.Value.sourceFontFile == font).FirstOrDefault().Key;
    }

    internal static string GetFontRefer(TMP_FontAsset font)
    {
        if (fontMaps.ContainsValue(font))
            return fontMaps.Where(kvp => kvp.Value == font).FirstOrDefault().Key;
        return string.Empty;
    }

    internal static TMP_FontAsset CreateFont(Font ufont)
    {
        // Uses sampling point size 68, padding 10, a 1024x2048 atlas, dynamic population and
        // multi-atlas support.
        TMP_FontAsset ft = TMP_FontAsset.CreateFontAsset(ufont, 68, 10, GlyphRenderMode.SDFAA, 1024, 2048, AtlasPopulationMode.Dynamic, true);
        ft.name = ufont.name;
        ft.fallbackFontAssetTable = new List<TMP_FontAsset>(new TMP_FontAsset[] { DefaultFont });
        return ft;
    }

    internal static TMP_FontAsset CreateFontByMd5(string md5)
    {
        if (string.IsNullOrEmpty(md5))
        {
            Debug.LogWarning("未指定字体,将使用默认的字体");
            return VisionFontCenter.DefaultFont;
        }
        string gf = Vision.MovieDirector.Editor.AssetDatabase.CurrentScene.CheckFileNameForMd5(md5);
        if (File.Exists(gf))
        {
            return GetTMProFont(gf);
        }
        else
        {
            return VisionFontCenter.DefaultFont;
        }
    }
}
