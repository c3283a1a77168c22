// Stand-in for Unity's UnityEngine.UI.Graphic: colour, material and raycast target of a UI element, its depth in the canvas and its raycast; nothing is drawn.
using System.Collections;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    [RequireComponent(typeof(RectTransform))]
    [RequireComponent(typeof(CanvasRenderer))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultUI;

        [SerializeField] protected Material m_Material;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] bool m_RaycastTarget = true;

        Coroutine m_Fade;

        public static Material defaultGraphicMaterial => s_DefaultUI != null ? s_DefaultUI : (s_DefaultUI = new Material(Shader.Find("UI/Default")) { name = "Default UI Material" });

        public virtual Color color
        {
            get => m_Color;
            set
            {
                if (m_Color == value) return;
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual bool raycastTarget
        {
            get => m_RaycastTarget;
            set => m_RaycastTarget = value;
        }

        public virtual Material defaultMaterial => defaultGraphicMaterial;

        public virtual Material material
        {
            get => m_Material != null ? m_Material : defaultMaterial;
            set
            {
                if (m_Material == value) return;
                m_Material = value;
                SetMaterialDirty();
            }
        }

        public virtual Material materialForRendering => material;

        // A plain graphic has no size of its own; Image and RawImage size the rect to their picture.
        public virtual void SetNativeSize() { }

        public RectTransform rectTransform => transform as RectTransform;

        public Canvas canvas => GetComponentInParent<Canvas>();

        public CanvasRenderer canvasRenderer
        {
            get
            {
                var r = GetComponent<CanvasRenderer>();
                return r != null ? r : gameObject.AddComponent<CanvasRenderer>();
            }
        }

        // The draw order of this graphic in its canvas, -1 when it is not drawn.
        public int depth
        {
            get
            {
                var c = canvas;
                if (c == null || !IsActive()) return -1;
                // The result is the index among the active Graphics found depth-first under the
                // canvas, including any on the canvas object itself. For example, an Image with a
                // Text child under a canvas with no Graphic gives 0 and 1. Unity instead returns
                // the depth its CanvasRenderer was given at the last canvas render.
                int i = 0;
                foreach (var g in c.GetComponentsInChildren<Graphic>())
                {
                    if (g == this) return i;
                    i++;
                }
                return -1;
            }
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
            if (IsActive()) LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        // Nothing is drawn, so there is no mesh or material to rebuild.
        public virtual void SetVerticesDirty() { }

        public virtual void SetMaterialDirty() { }

        // The plain quad of the rect in the graphic's colour, as Unity's Graphic fills it.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform.rect;
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        // True unless a raycast filter on the way up (a CanvasGroup that blocks no raycasts, a filter graphic) refuses the point.
        public virtual bool Raycast(Vector2 sp, Camera eventCamera)
        {
            if (!isActiveAndEnabled) return false;
            bool ignoreParentGroups = false;
            // The walk goes through every Canvas up to the root, whereas Unity's Graphic stops
            // above a canvas that overrides sorting. Once a group with ignoreParentGroups is met,
            // groups higher up are skipped, but other filters are still asked.
            for (var t = transform; t != null; t = t.parent)
            {
                foreach (var c in t.GetComponents<Component>())
                {
                    if (!(c is ICanvasRaycastFilter filter)) continue;
                    if (c is CanvasGroup group)
                    {
                        if (!group.enabled || ignoreParentGroups) continue;
                        ignoreParentGroups = group.ignoreParentGroups;
                    }
                    if (!filter.IsRaycastLocationValid(sp, eventCamera)) return false;
                }
            }
            return true;
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            CrossFadeColor(targetColor, duration, ignoreTimeScale, useAlpha, true);
        }

        // Fades the CanvasRenderer's colour (not color) towards targetColor over duration, frame by frame.
        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha, bool useRGB)
        {
            if (!useRGB && !useAlpha) return;
            var from = canvasRenderer.GetColor();
            var to = new Color(useRGB ? targetColor.r : from.r, useRGB ? targetColor.g : from.g, useRGB ? targetColor.b : from.b, useAlpha ? targetColor.a : from.a);
            if (m_Fade != null)
            {
                StopCoroutine(m_Fade);
                m_Fade = null;
            }
            if (from == to) return;
            if (duration <= 0f || !gameObject.activeInHierarchy)
            {
                canvasRenderer.SetColor(to);
                return;
            }
            m_Fade = StartCoroutine(Fade(from, to, duration, ignoreTimeScale));
        }

        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            CrossFadeColor(new Color(1f, 1f, 1f, alpha), duration, ignoreTimeScale, true, false);
        }

        IEnumerator Fade(Color from, Color to, float duration, bool ignoreTimeScale)
        {
            float elapsed = 0f;
            while (elapsed < duration)
            {
                elapsed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
                canvasRenderer.SetColor(Color.Lerp(from, to, Mathf.Clamp01(elapsed / duration)));
                if (elapsed < duration) yield return null;
            }
            m_Fade = null;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }
    }
}
