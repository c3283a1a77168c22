// Stand-in for Unity's engine (UnityEngine): Object, the base of every engine object.
// Keeps the live objects, copies them on Instantiate and destroys them at the end of the frame, as Unity does.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideAndDontSave = 61
    }

    public class Object
    {
        static int s_NextId;
        // every live object, in the order it was made
        internal static readonly List<Object> s_Live = new List<Object>();
        // objects whose Destroy waits for the end of the frame, with the frame time when they go
        static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();

        internal int m_InstanceId;
        internal bool m_Destroyed;
        internal bool m_DontDestroyOnLoad;
        internal string m_Name = "";

        // objects may be made on other threads (a loader's textures, tests side by side): the list is locked
        internal static void Register(Object o)
        {
            lock (s_Live)
            {
                o.m_InstanceId = ++s_NextId;
                s_Live.Add(o);
            }
        }

        public Object()
        {
            Register(this);
        }

        // a component's name is its GameObject's
        public string name
        {
            get
            {
                ThrowIfDestroyed();
                return this is Component c && c.m_GameObject != null ? c.m_GameObject.name : m_Name;
            }
            set
            {
                ThrowIfDestroyed();
                if (this is Component c && c.m_GameObject != null) c.m_GameObject.name = value;
                else m_Name = value ?? "";
            }
        }

        public HideFlags hideFlags { get; set; }

        public override int GetHashCode() => m_InstanceId;

        public override bool Equals(object other) => other is Object o ? this == o : (other == null && !IsAlive(this));

        public override string ToString() => IsAlive(this) ? $"{name} ({GetType().FullName})" : "null";

        internal static bool IsAlive(Object o) => (object)o != null && !o.m_Destroyed;

        internal void ThrowIfDestroyed()
        {
            if (m_Destroyed)
                throw new MissingReferenceException($"The object of type '{GetType().Name}' has been destroyed but you are still trying to access it.");
        }

        public static implicit operator bool(Object exists) => IsAlive(exists);

        public static bool operator ==(Object x, Object y)
        {
            bool xAlive = IsAlive(x), yAlive = IsAlive(y);
            if (!xAlive || !yAlive) return !xAlive && !yAlive;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        // ---------------- Instantiate ----------------

        public static Object Instantiate(Object original) => CloneObject(original, null);

        // the copy is made a child of the parent, keeping its local position
        public static Object Instantiate(Object original, Transform parent) => CloneObject(original, parent);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);

        static Object CloneObject(Object original, Transform parent)
        {
            if (!IsAlive(original))
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original is Component c ? c.gameObject : original as GameObject;
            var map = new Dictionary<Object, Object>();
            if (sourceGo == null)
            {
                // a plain object (ScriptableObject, Material, ...): a copy of its fields
                var copy = Cloner.NewLike(original, null);
                map[original] = copy;
                Cloner.CopyFields(original, copy, map);
                copy.m_Name = original.m_Name + "(Clone)";
                return copy;
            }
            var cloneGo = Cloner.CloneTree(sourceGo, map);
            cloneGo.m_Name = sourceGo.m_Name + "(Clone)";
            if (parent != null) cloneGo.transform.SetParent(parent, false);
            cloneGo.ActivateTree();
            return map[original];
        }

        // ---------------- Destroy ----------------

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            lock (s_PendingDestroy) s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        public static void DestroyImmediate(Object obj) => DestroyNow(obj);

        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyNow(obj);

        internal static void DestroyNow(Object obj)
        {
            if (!IsAlive(obj)) return;
            obj.DestroyCore();
        }

        // the own part of destroying: subclasses detach and call the messages first
        internal virtual void DestroyCore() => Unlist(this);

        // marks an object destroyed and lets go of it (found by reference: Unity's == makes all destroyed objects equal)
        internal static void Unlist(Object o)
        {
            o.m_Destroyed = true;
            lock (s_Live)
            {
                int i = s_Live.FindIndex(x => ReferenceEquals(x, o));
                if (i >= 0) s_Live.RemoveAt(i);
            }
        }

        // at the end of the frame: destroys what is due
        internal static void ProcessPendingDestroys()
        {
            List<KeyValuePair<Object, float>> due;
            lock (s_PendingDestroy)
            {
                due = s_PendingDestroy.Where(p => p.Value <= Time.time).ToList();
                s_PendingDestroy.RemoveAll(p => p.Value <= Time.time);
            }
            foreach (var p in due) DestroyNow(p.Key);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            if (!IsAlive(target)) return;
            var go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.m_DontDestroyOnLoad = true;
            else target.m_DontDestroyOnLoad = true;
        }

        // ---------------- Find ----------------

        internal static IEnumerable<Object> LiveObjects()
        {
            lock (s_Live) return s_Live.Where(IsAlive).ToList();
        }

        // the objects of a scene count when active; assets always
        static bool Findable(Object o)
        {
            if (o is GameObject go) return go.activeInHierarchy;
            if (o is Component c) return c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
            return true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => LiveObjects().OfType<T>().Where(o => Findable(o)).ToArray();

        public static T FindObjectOfType<T>() where T : Object => LiveObjects().OfType<T>().FirstOrDefault(o => Findable(o));
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    // Unity throws it for a script's field never given an object; a script here can't be set up in an editor
    public class UnassignedReferenceException : Exception
    {
        public UnassignedReferenceException(string message) : base(message) { }
    }
}
