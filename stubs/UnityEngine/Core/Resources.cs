// Stand-in for Unity's engine (UnityEngine): Resources. No project asset is built here, so Load finds only what a
// caller (the start program, a test) put there with Resources.Put under a path like "Prefabs/Arrow".
// GetBuiltinResource knows the engine's built-in fonts: "Arial.ttf" is the font of the Arial family.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly List<KeyValuePair<string, Object>> s_Assets = new List<KeyValuePair<string, Object>>();
        static readonly Dictionary<string, Object> s_Builtin = new Dictionary<string, Object>();

        // puts an object at a path, as an asset under a Resources folder would be
        public static void Put(string path, Object asset) => s_Assets.Add(new KeyValuePair<string, Object>(Normalize(path), asset));

        static string Normalize(string path) => (path ?? "").Replace('\\', '/').Trim('/');

        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            var p = Normalize(path);
            return s_Assets.Where(a => a.Key == p && Object.IsAlive(a.Value) && systemTypeInstance.IsInstanceOfType(a.Value))
                .Select(a => a.Value).FirstOrDefault();
        }

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        // every object at the path or in the folder it names ("" is every one)
        public static T[] LoadAll<T>(string path) where T : Object
        {
            var p = Normalize(path);
            return s_Assets.Where(a => (p.Length == 0 || a.Key == p || a.Key.StartsWith(p + "/")) && Object.IsAlive(a.Value))
                .Select(a => a.Value).OfType<T>().ToArray();
        }

        // one font a file name, made when first asked for; other built-in resources are not kept here
        public static T GetBuiltinResource<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Font)) return null;
            if (!s_Builtin.TryGetValue(path, out var asset) || !Object.IsAlive(asset))
                s_Builtin[path] = asset = new Font(System.IO.Path.GetFileNameWithoutExtension(path));
            return (T)asset;
        }

        // the objects no one refers to are let go by the garbage collector; nothing else is held here
        public static AsyncOperation UnloadUnusedAssets()
        {
            GC.Collect();
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }
}
