// Stand-in for Unity's UnityEngine.UI.Image: sprite, image type and fill amount; SetNativeSize sizes the rect to the sprite; nothing is drawn.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic, ILayoutElement
    {
        /// <summary>
        /// Unity also has Tiled and Filled.
        /// </summary>
        public enum Type
        {
            Simple,
            Sliced
        }

        [SerializeField] Sprite m_Sprite;
        [SerializeField] Type m_Type = Type.Simple;
        [SerializeField] float m_FillAmount = 1f;

        public Sprite sprite
        {
            get => m_Sprite;
            set
            {
                if (m_Sprite == value) return;
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Type type
        {
            get => m_Type;
            set
            {
                if (m_Type == value) return;
                m_Type = value;
                SetVerticesDirty();
            }
        }

        public float fillAmount
        {
            get => m_FillAmount;
            set
            {
                float v = Mathf.Clamp01(value);
                if (m_FillAmount == v) return;
                m_FillAmount = v;
                SetVerticesDirty();
            }
        }

        // The sprite's size in pixels, zero without a sprite.
        Vector2 SpriteSize => m_Sprite != null ? m_Sprite.rect.size : Vector2.zero;

        /// <summary>
        /// The rect gets the sprite's pixel size directly; Unity divides that size by the sprite's
        /// pixels per unit over the canvas's reference pixels per unit.
        /// </summary>
        public override void SetNativeSize()
        {
            if (m_Sprite == null) return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = SpriteSize;
            SetAllDirty();
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0f;
        public virtual float preferredWidth => SpriteSize.x;
        public virtual float flexibleWidth => -1f;
        public virtual float minHeight => 0f;
        public virtual float preferredHeight => SpriteSize.y;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;
    }
}
