using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

// What a scene file would give the project's UI scripts: serialized fields, objects under a parent, pointer events;
// and the program's internal and private members reached as its other scripts would (target may be a Type for statics).
static class UiKit
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;

    public static Type Type(string name) => typeof(Player).Assembly.GetType(name, true);

    static object Self(object target) => target is Type ? null : target;

    public static object Call(object target, string name, params object[] args)
    {
        var type = target as Type ?? target.GetType();
        for (var t = type; t != null; t = t.BaseType)
            foreach (var m in t.GetMethods(Any))
                if (m.Name == name && m.GetParameters().Length == args.Length)
                {
                    try { return m.Invoke(Self(target), args); }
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
            if (f != null) return f.GetValue(Self(target));
            var p = t.GetProperty(name, Any);
            if (p != null) return p.GetValue(Self(target));
        }
        throw new MissingMemberException(type.Name, name);
    }

    // Sets a [SerializeField] as the engine's deserialisation does, before Awake; or any other field or settable property.
    public static void Set(object target, string name, object value)
    {
        var type = target as Type ?? target.GetType();
        for (var t = type; t != null; t = t.BaseType)
        {
            var f = t.GetField(name, Any) ?? t.GetField("<" + name + ">k__BackingField", Any);
            if (f != null) { f.SetValue(Self(target), value); return; }
            var p = t.GetProperty(name, Any);
            if (p != null && p.CanWrite) { p.SetValue(Self(target), value); return; }
        }
        throw new MissingMemberException(type.Name, name);
    }

    // Frames in real time until done, at most 20 s: for work that runs on another thread.
    public static void RunUntil(Func<bool> done)
    {
        var until = DateTime.Now.AddSeconds(20);
        while (!done() && DateTime.Now < until)
        {
            EngineLoop.RunFrame();
            System.Threading.Thread.Sleep(5);
        }
    }

    public static T Add<T>(string name, GameObject parent = null) where T : Component
    {
        var go = new GameObject(name, typeof(RectTransform));
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go.AddComponent<T>();
    }

    public static PointerEventData Pointer(PointerEventData.InputButton button = PointerEventData.InputButton.Left)
    {
        return new PointerEventData(EventSystem.current) { button = button };
    }
}
