/*
 * Builds a catalogue of fonts found under Resources: Reset fills two sorted arrays, one of
 * TextMeshPro font assets and one of Unity fonts, each entry pairing the asset with its name and
 * flags that the inspector can then edit.
 */
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;
public class BuildinAssets : MonoBehaviour
{
    public BuildInFonts[] AllBuildinFonts;
    public UnityBuildInFonts[] AllBuildinUnityFonts;
    /// <summary>
    /// Unity calls Reset when the component is added or reset in the inspector, so both arrays are
    /// rebuilt from scratch there, discarding any flags set by hand.
    /// </summary>
    void Reset()
    {
        var tmp_fonts = Resources.LoadAll<TMPro.TMP_FontAsset>("");
        var list = new List<BuildInFonts>();
        for (var e = 0; e < tmp_fonts.Length; e++)
        {
            list.Add(new BuildInFonts
            {
                FontName = tmp_fonts[e].name,
                CNSupport =  false,
                fontFile = tmp_fonts[e]
            });
            // Progress is the fraction done after this entry: with three fonts it reports 1/3,
            // 2/3, then 1.
            LogProcees((e+1) / (float)tmp_fonts.Length, tmp_fonts[e].name, "Vision Font");
        }
        // Sorted by FontName with string.CompareTo, which compares culture-sensitively.
        list.Sort(new tmpCompare());
        AllBuildinFonts = list.ToArray();

        var unityFonts = Resources.LoadAll<Font>("");
        var  u_list=new List<UnityBuildInFonts>();
        for (int a = 0; a < unityFonts.Length; a++)
        {
            u_list.Add(new UnityBuildInFonts()
            {
                 FontName=unityFonts[a].name,
                 CNSupport=false,
                 fontFile=unityFonts[a]
            });
            LogProcees((a + 1) / (float)unityFonts.Length, unityFonts[a].name, "Unity Font");
        }
        u_list.Sort(new tmpUnityCompare());
        AllBuildinUnityFonts = u_list.ToArray();
    }

   private void LogProcees(float progress, string message, string title)
    {
        
    }

    class tmpCompare : IComparer<BuildInFonts>
    {
        public int Compare(BuildInFonts x, BuildInFonts y)
        {
            return x.FontName.CompareTo(y.FontName);
        }
    }

    class tmpUnityCompare : IComparer<UnityBuildInFonts>
    {
        public int Compare(UnityBuildInFonts x, UnityBuildInFonts y)
        {
            return x.FontName.CompareTo(y.FontName);
        }
    }
}

/// <summary>
/// Serializable so the arrays show and persist in the inspector; CNSupport starts false for every
/// loaded font.
/// </summary>
[System.Serializable]
public class BuildInFonts
{
    public string FontName;
    public TMPro.TMP_FontAsset fontFile;
    public bool CNSupport, IsFallBackFonts;
}

[System.Serializable]
public class UnityBuildInFonts
{
    public string FontName;
    public Font fontFile;
    public bool CNSupport, IsFallBackFonts;
}


[System.Serializable]
public class BuildinShader
{
    public string ShaderName;
    public Shader ShaderFile;
}
