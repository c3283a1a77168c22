/*
 * Builds TextMeshPro preview font assets for a local font folder and, when the editor setting
 * allows, for the system's installed fonts. Start registers the static instance and runs the
 * loader coroutine, which spreads the work over several frames. Results go into SystemPreviews and
 * LocalPreviews, and InstanceInitFinished is set only after both are filled, so other code polls
 * that flag before reading the lists. The source Font objects are kept until this component is
 * destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TalbevikCor.Unity;
using TalbevikCor.Unity.Common;
using TMPro;
using UnityEngine;
using UnityEngine.TextCore.LowLevel;

public class VAeditorFontEnumerator : MonoBehaviour
{

    public static VAeditorFontEnumerator instance { get; private set; }

    private UnityFontCollection System, Local;

    private readonly List<UnityEngine.Object> sourceFonts = new List<UnityEngine.Object>();

    public List<TMProPreviewFontInfo> SystemPreviews;
    public List<TMProPreviewFontInfo> LocalPreviews;

    public bool InstanceInitFinished;

    private void Start()
    {
        instance = this;
        CoroutineHelper.PushCoroutine(AsyncLoadFontsAndPreinstantiate());
    }
    private void OnDestroy()
    {
        instance = null;
        // Destroys each retained source Font and empties the list.
        foreach (var font in sourceFonts)
        {
            if (font != null)
                Destroy(font);
        }
        sourceFonts.Clear();
    }

    private IEnumerator AsyncLoadFontsAndPreinstantiate()
    {
        // The first yield defers all loading by one frame after Start.
        yield return null;
        Local = new UnityFontCollectionLocal(@"Data_RT/Fonts");//默认字体路径

        yield return new WaitForEndOfFrame();
        SystemPreviews = new List<TMProPreviewFontInfo>();

        // When the setting is off, SystemPreviews stays an empty list rather than null, so readers
        // can still iterate it.
        if (Vision.MovieDirector.Editor.Setting.UsingSystemFontOs)
        {
            this.System = UnityFontCollectionInstalled.GetCurrent();
            yield return new WaitForEndOfFrame();

            SystemPreviews.AddRange(CollectFonts(System));
            yield return new WaitForEndOfFrame();
        }
        else
        {
            TalbevikDebug.LogWarning("Skip system font Scan");
        }

        LocalPreviews = new List<TMProPreviewFontInfo>();
        LocalPreviews.AddRange(CollectFonts(Local));

        yield return new WaitForEndOfFrame();
        GC.Collect();

        // Set last, after both lists exist, which is what waiting readers rely on.
        InstanceInitFinished = true;
    }

    private IEnumerable<TMProPreviewFontInfo> CollectFonts(UnityFontCollection system)
    {
        DateTime time = DateTime.Now;

        var resources = system.GetFonts();
        // Builds one preview per font from the collection, in the same order. The arguments give a
        // sampling size of 46, padding 4, SDFAA rendering, a 128x256 atlas and dynamic glyph
        // population.
        TMProPreviewFontInfo[] fonts = new TMProPreviewFontInfo[resources.Length];
        for (int i = 0; i < fonts.Length; i++)
        {
            fonts[i] = new TMProPreviewFontInfo()
            {
                info = resources[i].Info,
                preview_font = TMP_FontAsset.CreateFontAsset(resources[i].UnityFont, 46, 4,
                GlyphRenderMode.SDFAA, 128, 256, AtlasPopulationMode.Dynamic, true)
            };
            // Each source Font is kept until this component is destroyed, as the dynamic preview
            // asset reads new glyphs from it.
            sourceFonts.Add(resources[i].UnityFont);
        }

        // Logs the elapsed wall time for building this collection's previews.
        TalbevikDebug.LogEditor("Cost " + (DateTime.Now - time).TotalMilliseconds.ToString("F") + " ms (Add Font To lib)", TalbevikDebugLogType.Normal_2);
        return fonts;
    }
}

public class TMProPreviewFontInfo
{
    public TMP_FontAsset preview_font;
    public UnityFontInfo info;
}
