// Stand-in for the runtime-editor asset (Battlehub.RTCommon): ExposeToEditor, the component that makes an object
// editable in the runtime editor: it is told when the selection picks it, can be marked destroyed (hidden, so an
// undo can bring it back), can be renamed, and measures its bounds for picking and focusing.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace Battlehub.RTCommon
{
    public enum BoundsType
    {
        Any,
        None,
    }

    public delegate void ExposeToEditorChangeEvent(ExposeToEditor obj);

    [System.Serializable]
    public class ExposeToEditorUnityEvent : UnityEvent<ExposeToEditor>
    {
    }

    public class ExposeToEditor : MonoBehaviour
    {
        public static event ExposeToEditorChangeEvent _MarkAsDestroyedChanging;
        public static event ExposeToEditorChangeEvent _MarkAsDestroyedChanged;

        private bool m_markAsDestroyed;

        /// <summary>Invoked by the runtime selection when this object becomes selected.</summary>
        public ExposeToEditorUnityEvent Selected = new ExposeToEditorUnityEvent();

        /// <summary>When false the runtime editor's Delete leaves the object alone.</summary>
        public bool CanDelete = true;

        /// <summary>When false the runtime editor's Duplicate leaves the object alone.</summary>
        public bool CanDuplicate = true;

        public bool CanSnap = true;

        public bool CanTransform = true;

        public bool CanInspect = true;

        public BoundsType BoundsType = BoundsType.Any;

        /// <summary>
        /// A deleted object is only marked and hidden; setting it back shows the object again.
        /// </summary>
        public bool MarkAsDestroyed
        {
            get { return m_markAsDestroyed; }
            set
            {
                if (m_markAsDestroyed == value)
                {
                    return;
                }
                _MarkAsDestroyedChanging?.Invoke(this);
                m_markAsDestroyed = value;
                gameObject.SetActive(!value);
                _MarkAsDestroyedChanged?.Invoke(this);
            }
        }

        /// <summary>Renames the object.</summary>
        public void SetName(string name, bool raiseEvent = true)
        {
            gameObject.name = name;
        }

        /// <summary>
        /// Makes the object pickable: unless BoundsType is None or it has a collider already, it gets a box
        /// collider around its renderers.
        /// </summary>
        public void Init()
        {
            if (BoundsType == BoundsType.None || GetComponent<Collider>() != null)
            {
                return;
            }
            Bounds bounds = CalculateBounds(0.1f);
            Vector3 scale = transform.lossyScale;
            BoxCollider box = gameObject.AddComponent<BoxCollider>();
            box.center = transform.InverseTransformPoint(bounds.center);
            box.size = new Vector3(Unscale(bounds.size.x, scale.x), Unscale(bounds.size.y, scale.y), Unscale(bounds.size.z, scale.z));
        }

        /// <summary>
        /// The world bounds of the renderers under this object (none when BoundsType is None), at least
        /// minBoundsSize along each axis; without renderers, a box of that size at the object's position.
        /// </summary>
        public Bounds CalculateBounds(float minBoundsSize)
        {
            Renderer[] renderers = BoundsType == BoundsType.None ? new Renderer[0] : GetComponentsInChildren<Renderer>();
            Vector3 min = renderers.Length == 0 ? transform.position : renderers[0].bounds.min;
            Vector3 max = renderers.Length == 0 ? transform.position : renderers[0].bounds.max;
            foreach (Renderer renderer in renderers.Skip(1))
            {
                min = Vector3.Min(min, renderer.bounds.min);
                max = Vector3.Max(max, renderer.bounds.max);
            }
            Vector3 size = max - min;
            size = new Vector3(Mathf.Max(size.x, minBoundsSize), Mathf.Max(size.y, minBoundsSize), Mathf.Max(size.z, minBoundsSize));
            Bounds bounds = new Bounds((min + max) * 0.5f, size);
            return bounds;
        }

        private static float Unscale(float size, float scale)
        {
            return scale == 0f ? size : size / Mathf.Abs(scale);
        }
    }
}
