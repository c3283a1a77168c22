// Stand-in for TextMeshPro's TMPro.TMP_Text and TextMeshProUGUI: the text and its font settings; preferred sizes are measured
// as UnityEngine.UI.Text measures them (see TextMeasure); nothing is drawn.
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : MaskableGraphic
    {
        [SerializeField] protected string m_text = string.Empty;
        [SerializeField] protected TMP_FontAsset m_fontAsset;
        [SerializeField] protected float m_fontSize = 36f;
        [SerializeField] protected FontStyles m_fontStyle = FontStyles.Normal;
        [SerializeField] protected TextAlignmentOptions m_textAlignment = TextAlignmentOptions.TopLeft;
        [SerializeField] protected float m_lineSpacing;
        [SerializeField] protected float m_characterSpacing;
        [SerializeField] protected bool m_enableAutoSizing;

        Material m_fontMaterial;

        public virtual string text
        {
            get => m_text;
            set
            {
                if (value == null) value = string.Empty;
                if (m_text == value) return;
                m_text = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public TMP_FontAsset font
        {
            get => m_fontAsset;
            set
            {
                if (m_fontAsset == value) return;
                m_fontAsset = value;
                m_fontMaterial = null;
                SetAllDirty();
            }
        }

        // The font's shared material until this text is given its own: the first read makes an instance of it.
        public Material fontMaterial
        {
            get
            {
                if (m_fontMaterial == null)
                {
                    var shared = m_fontAsset != null ? m_fontAsset.material : null;
                    m_fontMaterial = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material(Shader.Find("TextMeshPro/Distance Field"));
                }
                return m_fontMaterial;
            }
            set
            {
                m_fontMaterial = value;
                SetMaterialDirty();
            }
        }

        public override Material materialForRendering => fontMaterial;

        public float fontSize
        {
            get => m_fontSize;
            set { if (m_fontSize != value) { m_fontSize = value; SetVerticesDirty(); SetLayoutDirty(); } }
        }

        public FontStyles fontStyle
        {
            get => m_fontStyle;
            set { if (m_fontStyle != value) { m_fontStyle = value; SetVerticesDirty(); SetLayoutDirty(); } }
        }

        public TextAlignmentOptions alignment
        {
            get => m_textAlignment;
            set { if (m_textAlignment != value) { m_textAlignment = value; SetVerticesDirty(); } }
        }

        // Extra space between lines, in hundredths of an em (TextMeshPro's unit).
        public float lineSpacing
        {
            get => m_lineSpacing;
            set { if (m_lineSpacing != value) { m_lineSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        }

        // Extra space between characters, in hundredths of an em.
        public float characterSpacing
        {
            get => m_characterSpacing;
            set { if (m_characterSpacing != value) { m_characterSpacing = value; SetVerticesDirty(); SetLayoutDirty(); } }
        }

        /// <summary>
        /// This value is only stored, and the measured sizes always use fontSize. With auto-sizing
        /// on, TextMeshPro instead picks a size between its minimum and maximum that fits the rect.
        /// </summary>
        public bool enableAutoSizing
        {
            get => m_enableAutoSizing;
            set { if (m_enableAutoSizing != value) { m_enableAutoSizing = value; SetVerticesDirty(); } }
        }

        float Spacing => m_characterSpacing * 0.01f * m_fontSize;

        float LineSpacingFactor => 1f + m_lineSpacing * 0.01f;

        public float preferredWidth => GetPreferredValues(m_text, 0f, 0f).x;

        public float preferredHeight => GetPreferredValues(m_text, rectTransform.rect.width, 0f).y;

        // The size the text needs when wrapped at width (no wrapping when width is 0 or infinite).
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            var visible = TextMeasure.Visible(text, true);
            return new Vector2(
                Mathf.Min(TextMeasure.PreferredWidth(visible, m_fontSize, Spacing), width > 0f ? width : float.PositiveInfinity),
                TextMeasure.PreferredHeight(visible, m_fontSize, Spacing, LineSpacingFactor, width));
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
