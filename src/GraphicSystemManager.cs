/*
 * Creates text and image graphics from prefabs held in Global.Data, and keeps a static texture
 * cache keyed by image id. CreateFrom loads a local file into the cache under a given id, or under
 * the MD5 of the file's bytes, and returns that id with the pixel size. Get later resolves an id,
 * loading it through TryLoad from the downloaded-file path when it is not cached. TryGet maps a
 * texture back to its id. The ToActiveCanvas variants also parent the new object under the canvas
 * being edited.
 */
using UnityEngine;
using Newtonsoft.Json.Linq;
using System.IO;
using Object = UnityEngine.Object;
using System.Security.Cryptography;
using System.Text;
using System;
using Debug = UnityEngine.Debug;
using System.Collections.Generic;

public class GraphicSystemManager
{
    public static VisionTextBehaviour CreateText()
    {
        var target = Global.Data.Get<VisionTextBehaviour>("VisionText");
        if(target == null)
        {
            // A missing text prefab throws here, while the image factories below return null
            // instead.
            throw new Exception("Prefab not found 'VisionText'");
        }
        return Object.Instantiate(target);
    }
    public static VisionTextBehaviour CreateTextToActiveCanvas()
    {
        var target = Global.Data.Get<VisionTextBehaviour>("VisionText");
        if (target == null)
        {
            throw new Exception("Prefab not found 'VisionText'");
        }
        var obj = Object.Instantiate(target);
        NavtoCanvas2D(obj.transform);
        
        return obj;
        
    }


    public static VisionImageBehaviour CreateImage()
    {
        var target = Global.Data.Get<VisionImageBehaviour>("VisionImage");
        if(target == null)
        {
            return null;
        }
        return Object.Instantiate(target);
    }
    
    public static VisionImageBehaviour CreateImageToActiveCanvas()
    {
        var target = Global.Data.Get<VisionImageBehaviour>("VisionImage");
        if (target == null)
        {
            return null;
        }
        var obj = Object.Instantiate(target);
        NavtoCanvas2D(obj.transform);
        return obj;
    }
    public static void Delete(VisionGraphicBehaviour item)
    {
        VAEditor2D.singleton.Delete(item);
        TalbevikDebug.LogWarning("using send cmd instead");
    }
    static void NavtoCanvas2D(Transform transform)
    {
        // When no canvas is being edited, the object is parented to the 2D scene root instead and
        // an error is logged.
        if (CanvasLayerEditor.isCanvasActiveEditing)
        {
            transform.SetParent(CanvasLayerEditor.targetCanvas);
        }
        else
        {
            transform.SetParent(VAEditor.Scene.Root2D.Root.transform);
            Debug.LogError("Not active canvas founded. ");
        }
        
        // Resetting the local values after SetParent places the object at its parent's origin,
        // with no rotation and unit scale.
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    static Dictionary<string, Texture> map = new Dictionary<string, Texture>();
    public static VisionImageData CreateFrom(string fileName,string id="")
    {
        // Without an id, the MD5 of the file's bytes is used, so identical files share one cache
        // entry.
        if (string.IsNullOrEmpty(id))
        {
            using (var fs = File.OpenRead(fileName))
            {
                id = GetString(MD5.Create().ComputeHash(fs));
            }
        }
        if (!map.ContainsKey(id))
        {
            map.Add(id, null);
        }
        else
        {
            // A duplicate id is not rejected: the texture loaded below replaces the cached one.
            Debug.LogWarning("img '" + id + "' already exist.");
        }
        byte[] buffer = File.ReadAllBytes(fileName);
        Texture2D tex = new Texture2D(1, 1);
        tex.wrapMode = TextureWrapMode.Clamp;

        // On a failed load the error is logged, but the texture is still cached and its size
        // returned.
        if (!tex.LoadImage(buffer))
        {
            Debug.LogError("Load image fail. " + fileName);
        }
        map[id] = tex;
        return new VisionImageData() { ImageID = id,OriginSize = new Vector2Int(tex.width, tex.height)};
    }
    private static string GetString(byte[] hash)
    {
        // Each byte is written as lowercase hex without padding, e.g. 0x0A becomes "a" and 0xFF
        // becomes "ff", so the text length varies.
        var builder = new StringBuilder();
        for (int i = 0; i < hash.Length; i++)
        {
            builder.Append(hash[i].ToString("x"));
        }
        return builder.ToString();
    }

    public static bool TryGet(Texture texsource,out string key)
    {
        // Both the check and the loop scan every entry; the first key found holding the texture
        // wins.
        if (map.ContainsValue(texsource))
        {
            foreach(var pair in map)
            {
                // A null entry from a failed load is passed over.
                if (Equals(pair.Value, texsource))
                {
                    key = pair.Key;
                    return true;
                }
            }
        }
        key = string.Empty;
        return false;
    }
    public static Texture Get(VisionImageData data)
    {
        // Only an uncached id triggers a load; a cached id is returned as is, even if its texture
        // failed to load.
        if (!map.ContainsKey(data.ImageID))
        {
            TryLoad(data);
        }
        if (map.ContainsKey(data.ImageID))
        {
            return map[data.ImageID];
        }
        return null;
    }
    static void TryLoad(VisionImageData data)
    {
        string imageID = data.ImageID;
        // The id doubles as the name looked up among downloaded files; an empty result leaves the
        // cache untouched, so a later Get tries again.
        string fileName = Global.Environment.GetDownloadedFullName(data.ImageID);
        if (string.IsNullOrEmpty(fileName))
        {
            return;
        }
        byte[] buffer = File.ReadAllBytes(fileName);
        Texture2D tex = new Texture2D(1, 1);
        tex.wrapMode = TextureWrapMode.Clamp;

        if (!tex.LoadImage(buffer))
        {
            Debug.LogError("Load image fail. " + fileName);
        }
        if (!map.ContainsKey(imageID))
        {
            map.Add(imageID, null);
        }
        map[imageID] = tex;
    }
}
