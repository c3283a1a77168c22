/*
 * Particle content backed by a local asset bundle file. Its display name is built from the file
 * name, and its prefab is loaded once, on the first request.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 本地的
/// </summary>
public class ResourceContentParticleLocalBundle : ResourceContentParticle
{
    private string fileName;
    private GameObject prefab;
    private string dName;

    public override string DisplayName => dName;
    public override string Source => fileName;

    public ResourceContentParticleLocalBundle(string name)
    {
        this.fileName = name;

        // For "fx_smoke2_big.bundle", the prefix and digits are removed, giving "smoke_big". Each
        // word is then replaced by the result of GetTranslateCH, and the remaining underscores
        // become spaces.
        dName = Path.GetFileNameWithoutExtension(fileName);

        if (dName.StartsWith("fx_"))
        {
            dName = dName.Remove(0, 3);
        }

        var ii = "[0123456789]";
        dName = Regex.Replace(dName, ii, string.Empty);
        var words = dName.Split('_', ' ');
        var map = new System.Collections.Generic.Dictionary<string, string>();
        for (int i = 0; i < words.Length; i++)
        {
            if (!map.ContainsKey(words[i]))
                map.Add(words[i], Global.Data.GetTranslateCH(words[i]));
        }

        foreach (var item in map)
        {
            dName = Regex.Replace(dName, item.Key, item.Value);
        }
        dName = dName.Replace('_', ' ');
        dName = dName.TrimEnd();
    }

    public override GameObject GetPrefab()
    {
        if (!prefab)
        {
            // Takes the first GameObject in the bundle and unloads the bundle while keeping that
            // prefab, so later calls reuse it.
            var bundle = AssetBundle.LoadFromFile(fileName);
            var pss = bundle.LoadAllAssets<GameObject>();
            prefab = pss[0];
            bundle.Unload(false);
        }
        return prefab;
    }
}
