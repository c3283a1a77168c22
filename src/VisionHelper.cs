/*
 * Collects extension methods and static helpers for texture readback, asset bundle loading, JSON
 * and YAML conversion, audio codec mapping, color and vector arithmetic, string parsing, recursive
 * directory listing, RectTransform positioning, and applying a text style preset to a material.
 * Config holds the app configuration, which is read through SysConfig and EditorConfig. The async
 * bundle loader keeps AssetsUtility.IsAssetsbundleLoading raised while it runs. The throwing Parse
 * methods build on the Try versions, and the YAML helpers reuse one lazily created serializer and
 * one deserializer.
 */
using TalbevikCor.Unity;
using TalbevikCor.Unity.Common;
using TalbevikCor.Unity.Components;

using LitJson;

using MediaInfoLib;
using Newtonsoft.Json;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

using TMPro;

using UnityEngine;
using UnityEngine.UI;

using Vision;
using Vision.Assets;
using Vision.MovieDirector;

using YamlDotNet.Serialization;
using YamlDotNet.Serialization.Converters;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public static class VisionHelper
{
    /// <summary>
    /// 将RenderTexture 转到 普通的Texture2D
    /// </summary>
    /// <param name="rTex"></param>
    /// <returns></returns>
    public static Texture2D toTexture2D(this RenderTexture rTex)
    {
        // RGB24 drops alpha, and no mipmaps are created.
        Texture2D tex = new Texture2D(rTex.width, rTex.height, TextureFormat.RGB24, false);
        RenderTexture previous = RenderTexture.active;
        // ReadPixels looks at the active RenderTexture.
        RenderTexture.active = rTex;
        tex.ReadPixels(new Rect(0, 0, rTex.width, rTex.height), 0, 0);
        tex.Apply();
        // Restores the previously active target so the caller's render state is unchanged.
        RenderTexture.active = previous;
        return tex;
    }

    public static AssetBundle GetAssetsBundle(this AssetsInfo info)
    {
        // Reads Data on the calling thread, which may trigger the lazy file read there.
        return AssetBundle.LoadFromMemory(info.Data);
    }

    public static void AsyncGetAssetsBundle(this AssetsInfo info, Action<AssetBundle> abHandler)
    {
        CoroutineHelper.PushCoroutine(AsyncLoadAssetBundle(info, abHandler));
    }

    static IEnumerator AsyncLoadAssetBundle(AssetsInfo info, Action<AssetBundle> abHandler)
    {
        AssetsUtility.IsAssetsbundleLoading = true;
        // Reading Data on a worker task keeps a lazy file read off the main thread. The coroutine
        // checks once per frame until the task completes.
        var task = Task<byte[]>.Run(() => { return info.Data; });
        while (!task.IsCompleted)
        {
            yield return new WaitForEndOfFrame();
        }
        var ao = AssetBundle.LoadFromMemoryAsync(task.Result);
        // Yielding the AsyncOperation already waits for completion, so the isDone loop that
        // follows normally exits at once.
        yield return ao;
        while (!ao.isDone)
        {
            yield return new WaitForEndOfFrame();
        }
        var ab = ao.assetBundle;
        abHandler(ab);
        AssetsUtility.IsAssetsbundleLoading = false;
    }
    public static GameObject GetObject(this AssetInfo asset)
    {
        return VisionApp.LoadPrefab(asset.BundleFileName, asset.ObjectName);
    }

    public static string ToBase64String(this byte[] bs)
    {
        return Convert.ToBase64String(bs);
    }

    public static string GetFullName(this Transform transform)
    {
        // Builds the hierarchy path recursively from the root down, e.g. Canvas/Panel/Button.
        if (transform.parent) return GetFullName(transform.parent) + "/" + transform.name;
        else return transform.name;
    }

    public static ConfigFile SysConfig => Config["SYSTEM"];
    public static ConfigSection EditorConfig => SysConfig["Editor"];
    /// <summary>
    /// Instantaneous rate from the last frame's duration. For example, a 0.016 s frame gives 62.
    /// </summary>
    public static int CurrentFPS => (int)(1.0f / Time.deltaTime);

    /// <summary>
    /// 获取组件，如果没有，自动添加。仅当类型是Unity类继承的类时才可使用
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="com"></param>
    /// <returns></returns>
    public static T RawComponent<T>(this Component com) where T : Component
    {
        T t = com.GetComponent<T>();
        // Uses Unity's overloaded bool test, so a destroyed component also counts as missing and a
        // new one is added.
        if (!t)
        {
            return com.gameObject.AddComponent<T>();
        }
        else return t;
    }

    public static string Ellipsis(this string ori, int length)
    {
        if (string.IsNullOrEmpty(ori)) return "";
        // The result keeps length minus 3 characters plus three dots, so its total equals length.
        // For example, abcdefghij with length 8 gives abcde... (five letters and three dots).
        if (ori.Length > length)
        {
            ori = ori.Remove(length - 3);
            return ori + "...";
        }
        return ori;
    }

    public static Config Config = new Config();

    public static string toPlain(this string ori)
    {
        try
        {
            // Removes the document root's full path from the file's full path and returns the
            // remainder. For example, with root C:\Docs, C:\Docs\a\b.json becomes \a\b.json. Any
            // exception returns the input unchanged.
            var len = new DirectoryInfo(Storage.DocumentRoot).FullName;
            var result = Regex.Replace(new FileInfo(ori).FullName, Regex.Escape(len), string.Empty);
            return result;
        }
        catch
        {
            return ori;
        }
    }

    internal static void SetNearBy(this RectTransform owner, RectTransform target, float pixOffset = 5)
    {
        // 求出偏移量。
        var canvasForSetup = target.GetComponentInParent<Canvas>();
        if (!canvasForSetup) return;
        var canvasNeedMove = owner.GetComponentInParent<Canvas>();
        if (!canvasNeedMove) return;
        // Reapplies the target's offset from its canvas relative to the owner's canvas, then
        // shifts right by half of both widths plus pixOffset so the two rects sit side by side.
        Vector2 vector = target.transform.position - canvasForSetup.transform.position;
        owner.transform.position = canvasNeedMove.transform.position + (Vector3)vector + Vector3.right * ((owner.rect.width + target.rect.width) * 0.5f + pixOffset);
    }

    public static void AlwaysSetLastSibling(this Transform transform)
    {
        // RawComponent reuses an existing component, so calling this repeatedly adds only one.
        transform.gameObject.RawComponent<TransformSetAsLastSibling>();
    }

    public static void RectTransformAutoSync(this RectTransform rect, RectTransform target)
    {
        rect.gameObject.RawComponent<TransformAutoSync>().target = target;
    }
    
    public static Color From0xX2Color(int r, int g, int b)
    {
        // The correction is zero, so channels map linearly: 255 gives 1 and 128 gives about 0.502.
        float deltaFix = -0.0f / 255;
        return new Color(r / 255f + deltaFix, g / 255f + deltaFix, b / 255f + deltaFix, 1f);
    }

    public static Color ToColor(this int cc)
    {
        int layer = 256;
        // Splits a 0xRRGGBB integer into its bytes. For example, 0x336699 gives r 0x33, g 0x66 and
        // b 0x99. Any byte above red is dropped.
        int b = cc % layer;
        int g = (cc / layer) % layer;
        int r = (cc / layer / layer) % layer;

        return From0xX2Color(r, g, b);
    }

    public static Vector2 ZoomFromScreenResolution(this Canvas canvas, Vector2 input)
    {
        // Scales a screen-pixel position into the canvas's sizeDelta space. For example, x 960 on
        // a 1920-wide screen with a 1000-wide canvas gives 500.
        Vector2 sizeBack = (canvas.transform as RectTransform).sizeDelta;
        input.x = input.x / Screen.width * sizeBack.x;
        input.y = input.y / Screen.height * sizeBack.y;
        return input;
    }

    public static void Append<Tk, Tv>(this Dictionary<Tk, Tv> dict, Tk key, Tv value)
    {
        if (dict == null) return;
        // Adds or overwrites, so a duplicate key updates the value instead of throwing. A null
        // dictionary is ignored.
        if (!dict.ContainsKey(key)) dict.Add(key, default(Tv));
        dict[key] = value;
    }
    public static string Between(this string str, string firstString, string lastString)
    {
        try
        {
            // For example, a[b]c with [ and ] gives b.
            int Pos1 = str.IndexOf(firstString);
            if (Pos1 < 0) return string.Empty;
            Pos1 += firstString.Length;
            // Searches for lastString only after the end of firstString; if either is missing, the
            // result is empty.
            int Pos2 = str.Substring(Pos1).IndexOf(lastString);
            return str.Substring(Pos1, Pos2);
        }
        catch
        {
            return string.Empty;
        }
    }
    public static T ToObjectReadFromFile<T>(this string fileName)
    {
        try
        {
            if (File.Exists(fileName))
            {
                // A missing file or a parse failure returns default(T), and only the failure is
                // logged.
                return File.ReadAllText(fileName).ToObject<T>();
            }
        }
        catch (Exception e)
        {
            TalbevikDebug.LogException(e);
        }
        return default(T);
    }
    public static string ToJson(this object obj, bool isPretty = false)
    {
        if (isPretty) return JsonMapper.ToPrettyJson(obj);
        return JsonMapper.ToJson(obj);
    }

    public static string GetExtension(this AudioType type)
    {
        switch (type)
        {
            case AudioType.AIFF:
                return "tiff";
            case AudioType.MPEG:
                return "mp3";
            case AudioType.OGGVORBIS:
                return "ogg";
            case AudioType.WAV:
                return "wav";
            case AudioType.AUDIOQUEUE:
                return "aac";
            default:
                return "audio";
        }
    }

    public static AudioType GetAudioTypeFromCodecString(this string codec)
    {
        AudioType at = AudioType.UNKNOWN;
        if (string.IsNullOrEmpty(codec)) return at;
        // Enum names such as WAV or MPEG are matched first, case-sensitively. Only after that is
        // the lowercased codec compared with the known aliases below.
        if (Enum.TryParse<AudioType>(codec, out at))
            return at;
        codec = codec.ToLower();
        switch (codec)
        {
            case "acc":
                at = AudioType.ACC;
                break;

            case "aiff":
            case "aif":
            case "aifc":
                at = AudioType.AIFF;
                break;

            case "it":
                at = AudioType.IT;
                break;

            case "mp2":
            case "mp3":
            case "mpeg audio":
                at = AudioType.MPEG;
                break;

            case "ogg":
                at = AudioType.OGGVORBIS;
                break;

            case "s3m":
                at = AudioType.S3M;
                break;

            case "wav":
            case "pcm":
                at = AudioType.WAV;
                break;

            case "xm":
                at = AudioType.XM;
                break;

            case "xma":
                at = AudioType.XMA;
                break;

            case "vag":
                at = AudioType.VAG;
                break;

            case "aac":
            case "alac":
                at = AudioType.AUDIOQUEUE;
                break;

            // Unrecognized codecs are logged and return UNKNOWN.
            default:
                TalbevikDebug.LogError("Unknow Audio Format: " + codec);
                break;
        }
        return at;
    }

    public static AudioType GetAudioType(this AudioInfo info)
    {
        // A null info gives UNKNOWN. A null Codec reaches the empty check in
        // GetAudioTypeFromCodecString and also gives UNKNOWN.
        return info?.Codec.GetAudioTypeFromCodecString() ?? AudioType.UNKNOWN;
    }

    public static float GetNumber(this JsonData dat)
    {
        // Converts whichever numeric kind the node holds to float. Large longs lose precision, and
        // a non-number gives 0.
        if (dat.IsInt) return (int)dat;
        if (dat.IsDouble) return (float)(double)dat;
        if (dat.IsLong) return (long)dat;
        return 0;
    }

    internal static string GetRGBHexString(this Color color)
    {
        string r = GetRGBHexString(color.r);
        string g = GetRGBHexString(color.g);
        string b = GetRGBHexString(color.b);
        return r + g + b;
    }

    static string GetRGBHexString(float value)
    {
        // Truncates the 0..1 channel to 0..255. For example, 0.5 gives 127, written 7F, and 0.05
        // gives 12, padded to 0C.
        int i = (int)(value * 255);
        if (i <= 15)
            return "0" + i.ToString("X");
        return i.ToString("X");
    }

    /// <summary>
    /// The serializer and deserializer are created on first use and then shared by every later
    /// call.
    /// </summary>
    static Serializer serializer;

    public static string ToYaml(this object obj)
    {
        if (serializer == null)
        {
            serializer = new Serializer();
        }
        return serializer.Serialize(obj);
    }
    static Deserializer deserializer;
    public static T YamlToObject<T>(this string yaml)
    {
        if (deserializer == null)
        {
            deserializer = new Deserializer();
        }
        return deserializer.Deserialize<T>(yaml);
    }

    public static T JsonToObject<T>(this string json)
    {
        return JsonMapper.ToObject<T>(json);
    }

    public static AudioType ComputeAudioType(string file)
    {
        try
        {
            var mi = new MediaInfoLib.MediaInfo();
            mi.Open(file);
            // Any failure opening or reading the file yields UNKNOWN.
            return new AudioInfo(mi).GetAudioType();
        }
        catch { return AudioType.UNKNOWN; }
    }

    public static bool IsNull(this object obj)
    {
        return obj == null;
    }

    public static T ToObject<T>(this string json)
    {
        return JsonMapper.ToObject<T>(json);
    }
    /// <summary>
    /// 求出这个向量在方向向量投影向量与方向向量的比值
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="direction"></param>
    /// <returns></returns>
    public static float RatioOf(this Vector2 vector, Vector2 direction)
    {
        // Divides the signed projection length by the direction's length. For example, (2,0) on
        // (4,0) gives 2/4 = 0.5.
        return vector.Indirection(direction) / direction.magnitude;
    }
    /// <summary>
    /// 返回投影向量的长度
    /// </summary>
    /// <param name="vector"></param>
    /// <param name="direction"></param>
    /// <returns></returns>
    public static float Indirection(this Vector2 vector, Vector2 direction)
    {
        // The result is signed: it is negative when the vector points against the direction.
        return Vector2.Dot(vector, direction.normalized);
    }

    public static float GetMiniSizeRatio(this Vector2 vector, Vector2 direction)
    {
        // Returns whichever per-axis ratio vector/direction has the smaller magnitude, and skips
        // an axis whose direction is zero. For example, (4,9) against (2,3) gives ratios 2 and 3,
        // so the result is 2. A zero direction gives 0.
        if (direction.Equals(Vector2.zero)) return 0;
        if (direction.x == 0) return vector.y / (direction.y);
        if (direction.y == 0) return vector.x / (direction.x);
        if (Mathf.Abs(vector.x / direction.x) < Mathf.Abs(vector.y / direction.y)) return (vector.x / direction.x);
        else return vector.y / direction.y;
    }

    public static Vector2 Multiple(this Vector2 l, float r, float s)
    {
        return new Vector2(l.x * r, l.y * s);
    }

    public static Vector2 Multiple(this Vector2 l, Vector2 r)
    {
        return new Vector2(l.x * r.x, l.y * r.y);
    }

    public static Vector3 Multiple(this Vector3 left, Vector3 right)
    {
        return new Vector3(left.x * right.x, left.y * right.y, left.z * right.z);
    }


    public static float GetMiniSizeRatio(this Vector3 vector, Vector3 direction)
    {
        if (direction.Equals(Vector3.zero)) return 0;
        // A zero x falls back to the 2D version over y and z. Otherwise z is not used.
        if (direction.x == 0) return GetMiniSizeRatio(new Vector2(vector.y, vector.z), new Vector2(direction.y, direction.z));
        if (direction.y == 0) return vector.x / (direction.x);
        if (Mathf.Abs(vector.x / direction.x) < Mathf.Abs(vector.y / direction.y)) return (vector.x / direction.x);
        else return vector.y / direction.y;
    }

    public static List<FileInfo> GetAllFileInfo(this DirectoryInfo dirRoot)
    {
        List<FileInfo> result = new List<FileInfo>();
        // Depth-first: the contents of each subdirectory are listed before the directory's own
        // files.
        DirectoryInfo[] dirInfos = dirRoot.GetDirectories();
        for (int i = 0; i < dirInfos.Length; i++)
            result.AddRange(GetAllFileInfo(dirInfos[i]));
        result.AddRange(dirRoot.GetFiles());
        return result;
    }
    public static List<DirectoryInfo> GetAllDirectoryInfo(this DirectoryInfo directoryRoot)
    {
        List<DirectoryInfo> result = new List<DirectoryInfo>();
        DirectoryInfo[] dirInfos = directoryRoot.GetDirectories();
        for (int i = 0; i < dirInfos.Length; i++)
            result.AddRange(GetAllDirectoryInfo(dirInfos[i]));
        // Nested directories are added before their parents.
        result.AddRange(dirInfos);
        return result;
    }

    public static string RemoveExtension(this string str)
    {
        try
        {
            if (str.Contains("."))
            {
                // Cuts at the last dot anywhere in the string, so a dot in a directory name counts
                // too. For example, a.b/c.txt gives a.b/c, and dir.v1/file gives dir.
                return str.Remove(str.LastIndexOf('.'));
            }
            return str;
        }
        catch
        {
            return str;
        }
    }

    public static bool TryParseToVector2(this string value, out Vector2 vector)
    {
        vector = new Vector2();
        // Expects the (x, y) form that Vector2.ToString produces, and extra components are
        // ignored. A malformed number throws from float.Parse.
        if (value.StartsWith("(") && value.EndsWith(")"))
        {
            string strData = value.Substring(1, value.Length - 2);
            string[] splitData = strData.Split(',');
            float x = float.Parse(splitData[0].Trim());
            float y = float.Parse(splitData[1].Trim());
            vector = new Vector2(x, y);
            return true;
        }
        return false;
    }

    public static bool TryParseToVector3(this string value, out Vector3 vector)
    {
        vector = new Vector3();
        if (value.StartsWith("(") && value.EndsWith(")"))
        {
            string strData = value.Substring(1, value.Length - 2);
            string[] splitData = strData.Split(',');
            float x = float.Parse(splitData[0].Trim());
            float y = float.Parse(splitData[1].Trim());
            float z = float.Parse(splitData[2].Trim());
            vector = new Vector3(x, y, z);
            return true;
        }
        return false;
    }

    public static Vector2 ParseToVector2(this string value)
    {
        if (TryParseToVector2(value, out Vector2 vector)) return vector;
        throw new Exception(string.Format("Can not parse {0} to Vector3", vector));
    }

    public static Vector3 ParseToVector3(this string value)
    {
        if (TryParseToVector3(value, out Vector3 vector)) return vector;
        throw new Exception(string.Format("Can not parse {0} to Vector3", vector));
    }

    public static void LoadMaterialPreset(this TMP_Text txt, VisionTextStyleData dat)
    {
        // Saves the font's atlas textures before the preset replaces the material's shader and
        // keywords, then reassigns them. The first texture becomes both the atlas and the
        // material's main texture.
        TMP_FontAsset fa = txt.font;
        Texture2D[] serv = fa.atlasTextures;
        LoadMaterialPreset(txt.fontMaterial,dat);
        fa.atlasTextures = serv;
        fa.material.mainTexture = fa.atlas = serv[0];
        txt.font = fa;
    }

    public static void LoadMaterialPreset(this Material mat, VisionTextStyleData dat)
    {
        mat.shader = Shader.Find(dat.Shader);
        // Keywords are gathered in one pass and assigned together, replacing any the material had,
        // before any property values are set.
        List<string> keywordBuilder = new List<string>();
        foreach (var field in dat.Fields)
        {
            if (field.Type == ShaderPropertyType.Keyword)
            {
                keywordBuilder.Add(field.FieldName);
            }
        }
        mat.shaderKeywords = keywordBuilder.ToArray();
        foreach (var field in dat.Fields)
        {
            switch (field.Type)
            {
                case ShaderPropertyType.Keyword:
                    break;
                case ShaderPropertyType.Unknow:
                    Debug.LogWarning("Unknow Property Founded.");
                    break;
                case ShaderPropertyType.Float:
                    mat.SetFloat(field.FieldName, (float)field.Value);
                    break;
                case ShaderPropertyType.Texture:
                    mat.SetTexture(field.FieldName, GetTextureByTexid((string)field.Value));
                    break;
                case ShaderPropertyType.Color:
                    mat.SetColor(field.FieldName, (Color)field.Value);
                    break;
                default:
                    Debug.LogWarning("Unknow Property Founded.");
                    break;
            }
        }
    }
        
    private static Texture GetTextureByTexid(string value)
    {
        return null;
    }
        
    public static float GetDuration(this ClipRange clip)
    {
        try { return clip.end - clip.start; } catch { }
        return 0f;
    }

    public static Vector2 GetPosition55(this RectTransform rect)
    {
        // Pivot (0.5,0.5) gives the rect's center in anchored space.
        return rect.GetPosition(Vector2.one * 0.5f);
    }
    public static Vector2 GetPosition00(this RectTransform rect)
    {
        Vector2 size = rect.rect.size;
        // Bottom-left corner: anchoredPosition minus pivot times size. For example, position
        // (100,50), pivot (0.5,0.5) and size (200,100) give (0,0).
        Vector2 rpos00 = rect.anchoredPosition - rect.pivot * size;
        return rpos00;
    }

    public static Vector2 GetPosition(this RectTransform rect, Vector2 pv)
    {
        Vector2 size = rect.rect.size;
        Vector2 rpos00 = rect.anchoredPosition - rect.pivot * size;
        // pv picks a point as a fraction of the size, measured from the bottom-left corner. With
        // the numbers above, pv (1,1) gives (200,100).
        Vector2 rpos_sel = rpos00 + pv * size;
        return rpos_sel;
    }
}
