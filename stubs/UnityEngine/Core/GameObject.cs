// Stand-in for Unity's engine (UnityEngine): GameObject, holding components, a Transform, a tag and an active state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps a GameObject's components in a list whose first entry is its Transform or
    /// RectTransform. Awake, OnEnable, OnDisable and OnDestroy reach its scripts as it and its
    /// parents change active state, are given components, or are destroyed. While a scene loads,
    /// the scripts' Awake and OnEnable are held back until EndSceneLoad runs them together.
    /// </summary>
    public sealed class GameObject : Object
    {
        // the object a component being made belongs to, read by Component's constructor
        [ThreadStatic] internal static GameObject s_Constructing;

        internal readonly List<Component> m_Components = new List<Component>();
        bool m_ActiveSelf = true;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components != null && components.Contains(typeof(RectTransform));
            CreateComponent(rect ? typeof(RectTransform) : typeof(Transform));
            Transform.s_Roots.Add(m_Components[0] as Transform);
            if (components != null)
                foreach (var t in components)
                    if (t != typeof(Transform) && t != typeof(RectTransform))
                        AddComponent(t);
        }

        public Transform transform { get { ThrowIfDestroyed(); return (Transform)m_Components[0]; } }

        public GameObject gameObject => this;

        /// <summary>
        /// A plain number in this stub: any value is kept, unlike Unity, which accepts only layers
        /// 0 to 31 and logs an error for others.
        /// </summary>
        public int layer { get; set; }

        public string tag
        {
            get { ThrowIfDestroyed(); return m_Tag; }
            // Any tag string is accepted in this stub, and a null or empty one becomes "Untagged".
            // Unity instead rejects a tag that is not defined in its tag list.
            set { ThrowIfDestroyed(); m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        }

        /// <summary>
        /// Read without ThrowIfDestroyed in this stub, so a destroyed object still answers. In
        /// Unity, reading it throws MissingReferenceException.
        /// </summary>
        public bool activeSelf => m_ActiveSelf;

        public bool activeInHierarchy
        {
            get
            {
                if (m_Destroyed || !m_ActiveSelf) return false;
                var p = ((Transform)m_Components[0]).parent;
                return p == null || p.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            ThrowIfDestroyed();
            if (m_ActiveSelf == value) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (was != activeInHierarchy) HierarchyActiveChanged(!was);
        }

        // the object's active state in the hierarchy flipped: tells its scripts and those of its active children
        internal void HierarchyActiveChanged(bool nowActive)
        {
            if (nowActive) ActivateTree();
            else DeactivateTree();
        }

        // Awake and OnEnable for every script of the active part of this tree that hasn't had them
        internal void ActivateTree()
        {
            if (m_Destroyed || !activeInHierarchy) return;
            foreach (var c in m_Components.ToArray())
                ActivateComponent(c);
            if (m_Destroyed) return;
            foreach (var child in transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) child.gameObject.ActivateTree();
        }

        void DeactivateTree()
        {
            if (m_Destroyed) return;
            foreach (var c in m_Components.ToArray())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.CallDisable();
                    mb.StopAllCoroutines();
                }
                else if (c is Behaviour b && b.enabled) b.OnEnabledChanged(false);
            }
            if (m_Destroyed) return;
            foreach (var child in transform.m_Children.ToArray())
                if (child.gameObject.m_ActiveSelf) child.gameObject.DeactivateTree();
        }

        // the scripts of a scene being loaded, woken together once all its objects are there
        static List<MonoBehaviour> s_LoadingScene;

        internal static void BeginSceneLoad() => s_LoadingScene = new List<MonoBehaviour>();

        internal static void EndSceneLoad()
        {
            var scripts = s_LoadingScene;
            s_LoadingScene = null;
            foreach (var mb in scripts) ActivateComponent(mb);
        }

        static void ActivateComponent(Component c)
        {
            if (!IsAlive(c) || !c.gameObject.activeInHierarchy) return;
            if (c is MonoBehaviour mb)
            {
                if (s_LoadingScene != null)
                {
                    if (!mb.m_Awoken && !s_LoadingScene.Contains(mb)) s_LoadingScene.Add(mb);
                    return;
                }
                mb.CallAwake();
                if (IsAlive(mb) && mb.enabled && mb.gameObject.activeInHierarchy) mb.CallEnable();
            }
            else if (c is Behaviour b && b.enabled) b.OnEnabledChanged(true);
        }

        // ---------------- components ----------------

        Component CreateComponent(Type type)
        {
            var saved = s_Constructing;
            s_Constructing = this;
            Component c;
            try
            {
                c = (Component)Activator.CreateInstance(type, true);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException ?? e;
            }
            finally
            {
                s_Constructing = saved;
            }
            c.m_GameObject = this;
            m_Components.Add(c);
            return c;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            ThrowIfDestroyed();
            if (componentType == null || !typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                Debug.LogError($"AddComponent asking for invalid type {componentType}");
                return null;
            }
            if (componentType == typeof(RectTransform))
                return transform is RectTransform rt ? rt : ReplaceTransformWithRect();
            if (componentType == typeof(Transform))
                return transform;
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && m_Components.Any(componentType.IsInstanceOfType))
            {
                Debug.LogWarning($"Can't add component '{componentType.Name}' to {name} because such a component is already added to the game object!");
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (!req.m_Type.IsAbstract && GetComponent(req.m_Type) == null) AddComponent(req.m_Type);
            var c = CreateComponent(componentType);
            if (c is MonoBehaviour mb) EngineLoop.Register(mb);
            ActivateComponent(c);
            return c;
        }

        RectTransform ReplaceTransformWithRect()
        {
            var old = transform;
            var rect = (RectTransform)CreateComponent(typeof(RectTransform));
            m_Components.Remove(rect);
            m_Components[0] = rect;
            old.HandOverTo(rect);
            Unlist(old);
            return rect;
        }

        internal void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (activeInHierarchy) mb.CallDisable();
                mb.CallDestroy();
            }
            else if (c is Behaviour b && b.enabled && activeInHierarchy) b.OnEnabledChanged(false);
            m_Components.Remove(c);
        }

        public Component GetComponent(Type type)
        {
            ThrowIfDestroyed();
            return m_Components.FirstOrDefault(c => type.IsInstanceOfType(c) && IsAlive(c));
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component[] GetComponents(Type type) => m_Components.Where(c => type.IsInstanceOfType(c) && IsAlive(c)).ToArray();

        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();

        // this object and its children, depth first, the inactive ones left out unless asked for
        IEnumerable<GameObject> Tree(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            yield return this;
            foreach (var child in transform.m_Children.ToArray())
                foreach (var go in child.gameObject.Tree(includeInactive))
                    yield return go;
        }

        // this object and its children, depth first, only the active ones unless asked for the inactive too
        public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
            => Tree(includeInactive).SelectMany(g => g.GetComponents(type)).ToArray();

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();

        public Component GetComponentInChildren(Type type, bool includeInactive)
            => Tree(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);

        Component[] GetComponentsInParent(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            for (var t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    list.AddRange(t.gameObject.GetComponents(type));
            return list.ToArray();
        }

        public T GetComponentInParent<T>() => (T)(object)GetComponentsInParent(typeof(T), false).FirstOrDefault();

        // ---------------- finding ----------------

        // Find: an active object by name, or by a path of names ("a/b/c"; a leading '/' asks for a root)
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            bool rootOnly = name.StartsWith("/");
            var parts = name.Trim('/').Split('/');
            foreach (var root in Transform.s_Roots.ToArray())
            {
                if (!IsAlive(root)) continue;
                var candidates = rootOnly ? new[] { root } : root.gameObject.Tree(false).Select(g => g.transform).ToArray();
                foreach (var start in candidates)
                {
                    if (start.name != parts[0] || !start.gameObject.activeInHierarchy) continue;
                    var hit = parts.Length == 1 ? start : start.Find(string.Join("/", parts.Skip(1)));
                    if (hit != null && hit.gameObject.activeInHierarchy) return hit.gameObject;
                }
            }
            return null;
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            if (tag == null) throw new ArgumentNullException(nameof(tag));
            // A tag that is not defined gives null in this stub, unlike Unity, which throws.
            return LiveObjects().OfType<GameObject>().FirstOrDefault(g => g.m_Tag == tag && g.activeInHierarchy);
        }

        // ---------------- copying and destroying ----------------

        // the bare copy of an object for Instantiate: same state, its own Transform, no other component yet
        internal GameObject(GameObject source, bool rect)
        {
            m_Name = source.m_Name;
            m_ActiveSelf = source.m_ActiveSelf;
            m_Tag = source.m_Tag;
            layer = source.layer;
            hideFlags = source.hideFlags;
            CreateComponent(rect ? typeof(RectTransform) : typeof(Transform));
            Transform.s_Roots.Add(m_Components[0] as Transform);
        }

        internal override void DestroyCore()
        {
            // as in Unity, a script is disabled while the children it holds are still there
            if (activeInHierarchy) foreach (var c in m_Components.ToArray().Reverse()) (c as MonoBehaviour)?.CallDisable();
            foreach (var child in transform.m_Children.ToArray())
                DestroyNow(child.gameObject);
            bool active = activeInHierarchy;
            foreach (var c in m_Components.ToArray().Reverse())
            {
                if (c is MonoBehaviour mb)
                {
                    mb.CallDestroy();
                }
                else if (c is Behaviour b && b.enabled && active) b.OnEnabledChanged(false);
            }
            var t = transform;
            t.Detach();
            Transform.s_Roots.Remove(t);
            foreach (var c in m_Components.ToArray())
                Unlist(c);
            base.DestroyCore();
        }

        // a unit cube centred on the origin, as Unity's: a mesh of 24 vertices (4 a face, each face its own
        // normal and uv), a MeshRenderer and a BoxCollider
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            var vertices = new List<Vector3>();
            var normals = new List<Vector3>();
            var uv = new List<Vector2>();
            var triangles = new List<int>();
            foreach (var n in new[] { Vector3.forward, Vector3.back, Vector3.up, Vector3.down, Vector3.right, Vector3.left })
            {
                // two axes across the face, so that u x v points out along the normal
                var u = n.y != 0f ? Vector3.right : Vector3.Cross(Vector3.up, n);
                var v = Vector3.Cross(n, u);
                int first = vertices.Count;
                foreach (var c in new[] { new Vector2(0f, 0f), new Vector2(1f, 0f), new Vector2(1f, 1f), new Vector2(0f, 1f) })
                {
                    vertices.Add(n * 0.5f + u * (c.x - 0.5f) + v * (c.y - 0.5f));
                    normals.Add(n);
                    uv.Add(c);
                }
                // wound so that Cross(b - a, c - a) points out, Unity's front face
                triangles.AddRange(new[] { first, first + 1, first + 2, first, first + 2, first + 3 });
            }
            var mesh = new Mesh { name = type.ToString() };
            mesh.vertices = vertices.ToArray();
            mesh.normals = normals.ToArray();
            mesh.uv = uv.ToArray();
            mesh.triangles = triangles.ToArray();
            go.AddComponent<MeshFilter>().sharedMesh = mesh;
            go.AddComponent<MeshRenderer>();
            go.AddComponent<BoxCollider>();
            return go;
        }
    }

    public enum PrimitiveType
    {
        /// <summary>
        /// Only Cube exists in this stub, with Unity's number 3. Unity also has Sphere, Capsule,
        /// Cylinder, Plane and Quad.
        /// </summary>
        Cube = 3
    }
}
