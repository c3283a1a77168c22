/*
 * Reads a cut-info JSON file, cuts the texture it belongs to into pieces, and stores each piece
 * under the texture name plus a one-based index. The file's md5 is kept as well.
 */
using LitJson;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class TextureMeta
{
    public string md5;
    public string textureName;
    public Dictionary<string, Texture> cuts = new Dictionary<string, Texture>();
    public TextureMeta(string fileName)
    {
        // Drops the last five characters of the JSON path; for example "a.png.json" becomes
        // "a.png".
        string texturename = fileName.Substring(0, fileName.Length - 5);
        md5 = CryptographyUtil.GetMD5(fileName);
        // Continuing the example, the name becomes "a".
        textureName = Path.GetFileNameWithoutExtension(texturename);

        var CutInfo = JsonMapper.ToObject<List<TextureCutInfo>>(File.ReadAllText(fileName));
        Texture[] textures = MultipleTextureProvider.CutTextures(texturename, CutInfo.ToArray());

        int index = 0;
        foreach (var item in textures)
        {
            index += 1;
            // Keys follow the cut order, as "a_1", "a_2" and so on, so they stay unique.
            cuts.Add(string.Format("{0}_{1}", textureName, index), item);
        }
    }
}
