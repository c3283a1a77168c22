// Stand-in for Unity's UnityEngine.UI.Text: the string and its font settings; preferred sizes are measured (see TextMeasure); nothing is drawn.
namespace UnityEngine.UI
{
    /// <summary>
    /// Unity measures with the font's glyphs and divides preferred sizes by pixelsPerUnit. Here
    /// sizes come straight from fixed em widths, with no such division.
    /// </summary>
    public class Text : MaskableGraphic, ILayoutElement
    {
        [SerializeField] protected string m_Text = string.Empty;
        [SerializeField] Font m_Font;
        [SerializeField] int m_FontSize = 14;
        [SerializeField] TextAnchor m_Alignment = TextAnchor.UpperLeft;
        [SerializeField] bool m_RichText = true;
        [SerializeField] HorizontalWrapMode m_HorizontalOverflow = HorizontalWrapMode.Wrap;
        [SerializeField] VerticalWrapMode m_VerticalOverflow = VerticalWrapMode.Truncate;

        TextGenerator m_TextCache;

        public virtual string text
        {
            get => m_Text;
            set
            {
                if (value == null) value = string.Empty;
                if (m_Text == value) return;
                m_Text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public Font font
        {
            get => m_Font;
            set { if (m_Font != value) { m_Font = value; SetAllDirty(); } }
        }

        public int fontSize
        {
            get => m_FontSize;
            set { if (m_FontSize != value) { m_FontSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        }

        public TextAnchor alignment
        {
            get => m_Alignment;
            set { if (m_Alignment != value) { m_Alignment = value; SetVerticesDirty(); } }
        }

        public bool supportRichText
        {
            get => m_RichText;
            set { if (m_RichText != value) { m_RichText = value; SetVerticesDirty(); SetLayoutDirty(); } }
        }

        public HorizontalWrapMode horizontalOverflow
        {
            get => m_HorizontalOverflow;
            set { if (m_HorizontalOverflow != value) { m_HorizontalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } }
        }

        public VerticalWrapMode verticalOverflow
        {
            get => m_VerticalOverflow;
            set { if (m_VerticalOverflow != value) { m_VerticalOverflow = value; SetVerticesDirty(); SetLayoutDirty(); } }
        }

        public TextGenerator cachedTextGenerator => m_TextCache ?? (m_TextCache = new TextGenerator());

        /// <summary>
        /// Only four fields are filled, so font, alignment, line spacing and vertical overflow do
        /// not change any measurement here. Unity's settings carry all of them, plus the canvas
        /// scale factor.
        /// </summary>
        public TextGenerationSettings GetGenerationSettings(Vector2 extents)
        {
            return new TextGenerationSettings
            {
                generationExtents = extents,
                fontSize = m_FontSize,
                richText = m_RichText,
                horizontalOverflow = m_HorizontalOverflow
            };
        }

        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public virtual float minWidth => 0f;
        public virtual float minHeight => 0f;
        public virtual float flexibleWidth => -1f;
        public virtual float flexibleHeight => -1f;
        public virtual int layoutPriority => 0;

        // The width of the longest line, unwrapped.
        public virtual float preferredWidth => cachedTextGenerator.GetPreferredWidth(m_Text, GetGenerationSettings(Vector2.zero));

        // The height of the text wrapped to the rect's width.
        public virtual float preferredHeight => cachedTextGenerator.GetPreferredHeight(m_Text, GetGenerationSettings(new Vector2(rectTransform.rect.size.x, 0f)));
    }
}
