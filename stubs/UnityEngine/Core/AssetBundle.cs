// Stand-in for Unity's engine (UnityEngine): AssetBundle. No bundle file can be read here: LoadFromFile and
// LoadFromMemory find only the bundles a caller (the start program, a test) gave with AssetBundle.Create, Add and
// Put (by file path or by the bytes of the file; a file is found by either); anything else loads as null, as an
// unreadable file does in Unity.
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> s_ByPath = new Dictionary<string, AssetBundle>();
        static readonly List<KeyValuePair<byte[], AssetBundle>> s_ByBytes = new List<KeyValuePair<byte[], AssetBundle>>();

        readonly List<KeyValuePair<string, Object>> m_Assets = new List<KeyValuePair<string, Object>>();
        bool m_Loaded;

        AssetBundle() { }

        // ---------------- giving bundles ----------------

        public static AssetBundle Create(string name) => new AssetBundle { name = name };

        public AssetBundle Add(string assetName, Object asset)
        {
            m_Assets.Add(new KeyValuePair<string, Object>(assetName, asset));
            return this;
        }

        public static void Put(string path, AssetBundle bundle) => s_ByPath[Path.GetFullPath(path)] = bundle;

        public static void Put(byte[] data, AssetBundle bundle) => s_ByBytes.Add(new KeyValuePair<byte[], AssetBundle>(data, bundle));

        // ---------------- loading ----------------

        static AssetBundle Open(AssetBundle bundle, string what)
        {
            if (bundle == null)
            {
                Debug.LogError($"Unable to read header from archive file: {what}");
                return null;
            }
            if (bundle.m_Loaded)
            {
                Debug.LogError($"The AssetBundle '{what}' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            bundle.m_Loaded = true;
            return bundle;
        }

        // by its path, or else by its bytes (a copy of a given bundle's file is that bundle)
        public static AssetBundle LoadFromFile(string path)
        {
            if (!s_ByPath.TryGetValue(Path.GetFullPath(path), out var bundle) && File.Exists(path))
                bundle = ByBytes(File.ReadAllBytes(path));
            return Open(bundle, path);
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            return Open(binary == null ? null : ByBytes(binary), "memory");
        }

        static AssetBundle ByBytes(byte[] binary) => s_ByBytes.FirstOrDefault(p => p.Key.SequenceEqual(binary)).Value;

        public static AssetBundleCreateRequest LoadFromFileAsync(string path) => new AssetBundleCreateRequest(LoadFromFile(path));

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary) => new AssetBundleCreateRequest(LoadFromMemory(binary));

        IEnumerable<Object> Assets => m_Loaded ? m_Assets.Select(a => a.Value).Where(IsAlive) : Enumerable.Empty<Object>();

        public T LoadAsset<T>(string name) where T : Object
            => m_Loaded ? m_Assets.Where(a => string.Equals(a.Key, name, System.StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileNameWithoutExtension(a.Key), name, System.StringComparison.OrdinalIgnoreCase))
                .Select(a => a.Value).OfType<T>().FirstOrDefault(IsAlive) : null;

        public Object[] LoadAllAssets() => Assets.ToArray();

        public T[] LoadAllAssets<T>() where T : Object => Assets.OfType<T>().ToArray();

        // with true, the objects loaded from the bundle are destroyed too
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (var a in Assets.ToArray()) DestroyImmediate(a);
            m_Loaded = false;
        }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundleCreateRequest(AssetBundle bundle)
        {
            assetBundle = bundle;
            Complete();
        }

        public AssetBundle assetBundle { get; }
    }
}
