// Stand-in for Unity's engine (UnityEngine): the copying behind Object.Instantiate.
// A copy is made fresh (its constructor and field initializers run), then gets the serialized fields of the
// original: the public and [SerializeField] fields of scripts, the fields of the engine's own types (but for
// [NonSerialized] ones and delegates);
// references to objects of the copied tree point to their copies, serializable classes, arrays and lists are copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace UnityEngine
{
    internal static class Cloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        static readonly Assembly Engine = typeof(Object).Assembly;

        // a new object of the same type; a component is made for the given object
        internal static Object NewLike(Object original, GameObject owner)
        {
            var type = original.GetType();
            var saved = GameObject.s_Constructing;
            GameObject.s_Constructing = owner;
            try
            {
                if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                    return (Object)Activator.CreateInstance(type, true);
                var copy = (Object)FormatterServices.GetUninitializedObject(type);
                copy.m_Name = "";
                Object.Register(copy);
                if (copy is Component c) c.m_GameObject = owner;
                return copy;
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                GameObject.s_Constructing = saved;
            }
        }

        // copies the object, its components and its children; nothing is woken yet
        internal static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var pairs = new List<KeyValuePair<Component, Component>>();
            var root = CloneNode(source, map, pairs);
            foreach (var p in pairs)
                if (!(p.Key is Transform))
                    CopyFields(p.Key, p.Value, map);
            return root;
        }

        static GameObject CloneNode(GameObject source, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
        {
            var copy = new GameObject(source, source.transform is RectTransform);
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.CopyLocalFrom(source.transform);
            pairs.Add(new KeyValuePair<Component, Component>(source.transform, copy.transform));
            foreach (var c in source.m_Components.Skip(1).Where(Object.IsAlive).ToArray())
            {
                var cc = (Component)NewLike(c, copy);
                cc.m_GameObject = copy;
                copy.m_Components.Add(cc);
                map[c] = cc;
                pairs.Add(new KeyValuePair<Component, Component>(c, cc));
                if (cc is MonoBehaviour mb) EngineLoop.Register(mb);
            }
            foreach (var child in source.transform.m_Children.ToArray())
                CloneNode(child.gameObject, map, pairs).transform.AttachTo(copy.transform);
            return copy;
        }

        internal static void CopyFields(object from, object to, Dictionary<Object, Object> map, int depth = 0)
        {
            for (var type = from.GetType(); type != null && type != typeof(Object) && type != typeof(object); type = type.BaseType)
            {
                if (type == typeof(Component) || type == typeof(MonoBehaviour) || type == typeof(Transform) || type == typeof(RectTransform))
                    continue;
                bool engine = type.Assembly == Engine;
                foreach (var f in type.GetFields(Fields))
                {
                    if (!IsSerialized(f, engine)) continue;
                    f.SetValue(to, CloneValue(f.GetValue(from), map, depth, engine));
                }
            }
        }

        // the engine's own types keep their state in fields of any kind; scripts in public or [SerializeField] ones;
        // [NonSerialized] fields and delegates (listeners added at run time) are never copied
        static bool IsSerialized(FieldInfo f, bool engine)
        {
            if (f.IsLiteral || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) return false;
            if (engine) return true;
            return !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && CanSerialize(f.FieldType);
        }

        // the field types Unity serializes: simple values, objects, the engine's types, [Serializable] classes and
        // structs, and arrays and lists of these
        static bool CanSerialize(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.Assembly == Engine) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && CanSerialize(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return CanSerialize(t.GetGenericArguments()[0]);
            return t.IsSerializable && !t.IsAbstract && !t.IsInterface && !t.IsGenericTypeDefinition && t.Assembly != typeof(object).Assembly;
        }

        static object CloneValue(object value, Dictionary<Object, Object> map, int depth, bool engine)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
            var type = value.GetType();
            if (type.IsPrimitive || type.IsEnum || value is string || type.IsValueType || depth > 8) return value;
            if (value is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CloneValue(arr.GetValue(i), map, depth + 1, engine), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)value) copy.Add(CloneValue(item, map, depth + 1, engine));
                return copy;
            }
            if (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && type.Assembly != typeof(object).Assembly
                && !(value is IEnumerator))
            {
                object copy;
                try { copy = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { copy = FormatterServices.GetUninitializedObject(type); }
                CopyFields(value, copy, map, depth + 1);
                return copy;
            }
            // anything else (delegates, handles, collections the engine doesn't serialize) is shared
            return value;
        }
    }
}
