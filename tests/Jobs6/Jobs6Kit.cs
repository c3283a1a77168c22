using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Jobs6
{
    // Reaches internal and private members as the program's callers and a scene would; target may be a Type for statics.
    static class Jobs6Kit
    {
        const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

        public static Type Type(string name) => typeof(Player).Assembly.GetType(name, true);

        static object Self(object target) => target is Type ? null : target;

        public static object Call(object target, string name, params object[] args)
        {
            for (var t = target as Type ?? target.GetType(); t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(All).Where(m => m.Name == name && m.GetParameters().Length == args.Length))
                    if (m.GetParameters().Select((p, i) => args[i] == null || p.ParameterType.IsInstanceOfType(args[i])).All(ok => ok))
                    {
                        try { return m.Invoke(Self(target), args); }
                        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                    }
            throw new MissingMethodException(name);
        }

        public static object Get(object target, string name)
        {
            for (var t = target as Type ?? target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All);
                if (f != null) return f.GetValue(Self(target));
                var p = t.GetProperty(name, All);
                if (p != null) return p.GetValue(Self(target));
            }
            throw new MissingMemberException(name);
        }

        public static void Set(object target, string name, object value)
        {
            for (var t = target as Type ?? target.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, All) ?? t.GetField("<" + name + ">k__BackingField", All);
                if (f != null) { f.SetValue(Self(target), value); return; }
            }
            throw new MissingMemberException(name);
        }
    }

    // The scene's VAEditor as far as small parts read it (VAEditor.Editor and its timeline offset), without running its Awake.
    sealed class SceneEditor : IDisposable
    {
        readonly GameObject host = new GameObject("[VAEditor]");

        public SceneEditor()
        {
            host.SetActive(false);
            var editor = host.AddComponent<VAEditor>();
            Jobs6Kit.Set(editor, "GUIOffset", host.AddComponent<TimelineGUIOffset>());
            Jobs6Kit.Set(typeof(VAEditor), "Editor", editor);
        }

        public void Dispose()
        {
            Jobs6Kit.Set(typeof(VAEditor), "Editor", null);
            UnityEngine.Object.DestroyImmediate(host);
        }
    }
}
