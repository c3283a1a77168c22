using System;
using System.Reflection;

namespace Jobs5
{
    // Calls and reads the program's internal and private members, as the scene and its other scripts would.
    static class Kit
    {
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

        public static object Call(object target, string name, params object[] args)
        {
            var type = target as Type ?? target.GetType();
            for (var t = type; t != null; t = t.BaseType)
                foreach (var m in t.GetMethods(Any))
                    if (m.Name == name && m.GetParameters().Length == args.Length)
                    {
                        try { return m.Invoke(target is Type ? null : target, args); }
                        catch (ArgumentException) { continue; }
                        catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
                    }
            throw new MissingMethodException(type.Name, name);
        }

        public static object Get(object target, string name)
        {
            var type = target as Type ?? target.GetType();
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Any);
                if (f != null) return f.GetValue(target is Type ? null : target);
                var p = t.GetProperty(name, Any);
                if (p != null) return p.GetValue(target is Type ? null : target);
            }
            throw new MissingMemberException(type.Name, name);
        }

        // Frames of a fiftieth of a second, so times and timers in the tests do not follow the machine's clock.
        public static void Frames(int n = 1)
        {
            for (int i = 0; i < n; i++) UnityEngine.EngineLoop.RunFrame(0.02f);
        }

        // A child named after the serialized field it fills, as the scene would wire it.
        public static T Put<T>(UnityEngine.Component owner, string field) where T : UnityEngine.Component
        {
            var child = UiKit.Add<T>(field, owner.gameObject);
            UiKit.Set(owner, field, child);
            return child;
        }

        // The shared editor data asset (EditorAssets), with the translation list Unity's serialisation never leaves null.
        public static void PutEditorData()
        {
            Jobs2Kit.PutEditorData();
            var data = UnityEngine.Resources.Load("Data/Data");
            if (Get(data, "Chinese") == null) Set(data, "Chinese", new System.Collections.Generic.List<TalbevikCor.Tools.WordsTranslate>());
        }

        public static void Set(object target, string name, object value)
        {
            var type = target as Type ?? target.GetType();
            for (var t = type; t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Any);
                if (f != null) { f.SetValue(target is Type ? null : target, value); return; }
                var p = t.GetProperty(name, Any);
                if (p != null && p.CanWrite) { p.SetValue(target is Type ? null : target, value); return; }
            }
            throw new MissingMemberException(type.Name, name);
        }
    }
}
