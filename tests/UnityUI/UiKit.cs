using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;

// What a scene file would give the project's UI scripts: serialized fields, objects under a parent, pointer events.
static class UiKit
{
    // Sets a [SerializeField] as Unity's deserialisation does, before Awake.
    public static void Set(object target, string field, object value)
    {
        for (var t = target.GetType(); t != null; t = t.BaseType)
        {
            var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
            if (f == null) continue;
            f.SetValue(target, value);
            return;
        }
        throw new MissingFieldException(target.GetType().Name, field);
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
