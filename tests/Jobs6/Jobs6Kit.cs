using System;
using System.Reflection;
using UnityEngine;

namespace Jobs6
{
    // Reaches the program's internal and private members as its own callers and a scene would.
    static class Jobs6Kit
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

        public static Type Type(string name) => typeof(Player).Assembly.GetType(name, true);

        // Calls the first method of that name and arity, looking up the base classes too; target may be a Type for statics.
        public static object Call(object target, string name, params object[] args)
        {
            var type = target as Type ?? target.GetType();
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(All))
                    if (m.Name == name && m.GetParameters().Length == args.Length && Fits(m, args))
                    {
                        try { return m.Invoke(target is Type ? null : target, args); }
                        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
                    }
            throw new MissingMethodException(type.Name, name);
        }

        static bool Fits(MethodInfo m, object[] args)
        {
            var ps = m.GetParameters();
            for (int i = 0; i < ps.Length; i++)
                if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i])) return false;
            return true;
        }

        public static object Get(object target, string name)
        {
            var type = target as Type ?? target.GetType();
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All);
                if (f != null) return f.GetValue(target is Type ? null : target);
                var p = t.GetProperty(name, All);
                if (p != null) return p.GetValue(target is Type ? null : target);
            }
            throw new MissingMemberException(type.Name, name);
        }

        public static void Set(object target, string name, object value)
        {
            var type = target as Type ?? target.GetType();
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All);
                if (f != null) { f.SetValue(target is Type ? null : target, value); return; }
                var p = t.GetProperty(name, All);
                if (p != null && p.CanWrite) { p.SetValue(target is Type ? null : target, value); return; }
                if (p != null)
                {
                    var backing = t.GetField("<" + name + ">k__BackingField", All);
                    if (backing != null) { backing.SetValue(target is Type ? null : target, value); return; }
                }
            }
            throw new MissingMemberException(type.Name, name);
        }

        public static T Add<T>(string name, GameObject parent = null) where T : Component => UiKit.Add<T>(name, parent);
    }
}

namespace Jobs6
{
    // The scene's VAEditor as far as small parts read it (VAEditor.Editor, its timeline offset), without running its Awake.
    sealed class SceneEditor : System.IDisposable
    {
        public readonly GameObject Host = new GameObject("[VAEditor]");
        public readonly VAEditor Editor;
        public readonly TimelineGUIOffset Offset;

        public SceneEditor()
        {
            Host.SetActive(false);
            Editor = Host.AddComponent<VAEditor>();
            Offset = Host.AddComponent<TimelineGUIOffset>();
            Jobs6Kit.Set(Editor, "GUIOffset", Offset);
            Jobs6Kit.Set(typeof(VAEditor), "Editor", Editor);
        }

        public void Dispose()
        {
            Jobs6Kit.Set(typeof(VAEditor), "Editor", null);
            UnityEngine.Object.DestroyImmediate(Host);
        }
    }
}
