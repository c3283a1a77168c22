// Stand-in for Unity's engine (UnityEngine): Transform, the place of a GameObject in the hierarchy (parent,
// children, sibling order) and in space: local position/rotation/scale, the world ones computed through the parents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        // the transforms without a parent, in scene order
        internal static readonly List<Transform> s_Roots = new List<Transform>();

        internal Transform m_Parent;
        internal List<Transform> m_Children = new List<Transform>();
        Vector3 m_LocalPosition;
        Quaternion m_LocalRotation = Quaternion.identity;
        Vector3 m_LocalScale = Vector3.one;

        protected Transform() { }

        // ---------------- hierarchy ----------------

        public Transform parent
        {
            get => m_Parent;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.m_Parent != null) t = t.m_Parent;
                return t;
            }
        }

        public int childCount => m_Children.Count;

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count) throw new UnityException("Transform child out of bounds");
            return m_Children[index];
        }

        /// <summary>
        /// This stub's foreach walks a copy of the child list taken when the loop starts, so
        /// reparenting a child inside the loop changes nothing about which children are visited.
        /// Unity's own enumerator reads GetChild by index on each step instead, so there, moving a
        /// child out mid-loop shifts the later ones down and one of them is skipped.
        /// </summary>
        public IEnumerator GetEnumerator() => m_Children.ToList().GetEnumerator();

        public void SetParent(Transform p) => SetParent(p, true);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == m_Parent && (p != null || s_Roots.Contains(this))) return;
            if (p != null && (p == this || p.IsChildOf(this)))
            {
                Debug.LogError("Cannot make a transform a child of itself or of one of its children.");
                return;
            }
            var go = m_GameObject;
            bool wasActive = go.activeInHierarchy;
            Vector3 pos = position;
            Quaternion rot = rotation;
            Vector3 scale = lossyScale;
            Detach();
            AttachTo(p);
            if (worldPositionStays)
            {
                var parentScale = p != null ? p.lossyScale : Vector3.one;
                m_LocalScale = new Vector3(Div(scale.x, parentScale.x), Div(scale.y, parentScale.y), Div(scale.z, parentScale.z));
                rotation = rot;
                position = pos;
            }
            if (go.activeInHierarchy != wasActive) go.HierarchyActiveChanged(!wasActive);
        }

        static float Div(float a, float b) => b == 0f ? a : a / b;

        internal void Detach()
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            else s_Roots.Remove(this);
            m_Parent = null;
        }

        internal void AttachTo(Transform p)
        {
            if (p == null)
            {
                s_Roots.Remove(this);
                s_Roots.Add(this);
            }
            else
            {
                s_Roots.Remove(this);
                m_Parent = p;
                p.m_Children.Add(this);
            }
        }

        List<Transform> Siblings => m_Parent != null ? m_Parent.m_Children : s_Roots;

        public int GetSiblingIndex() => Siblings.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            var list = Siblings;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);

        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);

        public bool IsChildOf(Transform p)
        {
            for (var t = this; t != null; t = t.m_Parent)
                if (t == p) return true;
            return false;
        }

        // a child by name, or by a path of names ("a/b/c"), inactive ones too
        public Transform Find(string n)
        {
            if (n == null) throw new ArgumentNullException(nameof(n));
            var t = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0) continue;
                t = part == ".." ? t.m_Parent : t.m_Children.FirstOrDefault(c => c.m_GameObject.m_Name == part);
                if (t == null) return null;
            }
            return t;
        }

        // ---------------- local ----------------

        public Vector3 localPosition
        {
            get => LocalPositionCore;
            set { LocalPositionCore = value; }
        }

        // RectTransform keeps its position as anchoredPosition and answers here from it
        internal virtual Vector3 LocalPositionCore
        {
            get => m_LocalPosition;
            set => m_LocalPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_LocalRotation;
            set { m_LocalRotation = value.normalized; }
        }

        public Vector3 localEulerAngles
        {
            get => m_LocalRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 localScale
        {
            get => m_LocalScale;
            set { m_LocalScale = value; }
        }

        // ---------------- world ----------------

        public Vector3 position
        {
            get => m_Parent != null ? m_Parent.TransformPoint(localPosition) : localPosition;
            set => localPosition = m_Parent != null ? m_Parent.InverseTransformPoint(value) : value;
        }

        public Quaternion rotation
        {
            get => m_Parent != null ? m_Parent.rotation * m_LocalRotation : m_LocalRotation;
            set => localRotation = m_Parent != null ? Quaternion.Inverse(m_Parent.rotation) * value : value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                var local = Matrix4x4.TRS(localPosition, m_LocalRotation, m_LocalScale);
                return m_Parent != null ? m_Parent.localToWorldMatrix * local : local;
            }
        }

        public Vector3 lossyScale => m_Parent != null ? Vector3.Scale(m_Parent.lossyScale, m_LocalScale) : m_LocalScale;

        public Vector3 forward
        {
            get => rotation * Vector3.forward;
            set => rotation = Quaternion.LookRotation(value);
        }

        public Vector3 right => rotation * Vector3.right;

        // turning the shortest way from world up to the given direction, as Unity does
        public Vector3 up
        {
            get => rotation * Vector3.up;
            set
            {
                var to = value.normalized;
                var axis = Vector3.Cross(Vector3.up, to);
                if (axis.sqrMagnitude < 1e-12f) axis = Vector3.right;
                rotation = Quaternion.AngleAxis(Vector3.Angle(Vector3.up, to), axis);
            }
        }

        // ---------------- between local and world ----------------

        Vector3 LocalToParent(Vector3 p) => m_LocalRotation * Vector3.Scale(m_LocalScale, p) + localPosition;

        Vector3 ParentToLocal(Vector3 p)
        {
            var v = Quaternion.Inverse(m_LocalRotation) * (p - localPosition);
            return new Vector3(Div(v.x, m_LocalScale.x), Div(v.y, m_LocalScale.y), Div(v.z, m_LocalScale.z));
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            for (var t = this; t != null; t = t.m_Parent) p = t.LocalToParent(p);
            return p;
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (m_Parent != null) p = m_Parent.InverseTransformPoint(p);
            return ParentToLocal(p);
        }

        // a direction turns with the rotation only
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        // ---------------- moving ----------------

        public void Translate(Vector3 translation) => position += TransformDirection(translation);

        public void Rotate(Vector3 eulers) => localRotation = m_LocalRotation * Quaternion.Euler(eulers);

        // turns about an axis given in its own space
        public void Rotate(Vector3 axis, float angle) => rotation = Quaternion.AngleAxis(angle, TransformDirection(axis)) * rotation;

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            var q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            var dir = worldPosition - position;
            if (dir.sqrMagnitude < 1e-12f) return;
            rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        // ---------------- copying ----------------

        internal virtual void CopyLocalFrom(Transform source)
        {
            m_LocalPosition = source.m_LocalPosition;
            m_LocalRotation = source.m_LocalRotation;
            m_LocalScale = source.m_LocalScale;
        }

        // AddComponent<RectTransform> puts a RectTransform in this one's place
        internal void HandOverTo(RectTransform rect)
        {
            rect.m_LocalRotation = m_LocalRotation;
            rect.m_LocalScale = m_LocalScale;
            int index = GetSiblingIndex();
            var p = m_Parent;
            Detach();
            s_Roots.Remove(rect);
            if (p != null)
            {
                rect.m_Parent = p;
                p.m_Children.Insert(Math.Max(0, index), rect);
            }
            else s_Roots.Insert(Math.Max(0, index), rect);
            foreach (var c in m_Children) c.m_Parent = rect;
            rect.m_Children = m_Children;
            m_Children = new List<Transform>();
            rect.localPosition = m_LocalPosition;
        }
    }
}
