// Stand-in for Unity's UnityEngine.TextGenerator, TextGenerationSettings and the wrap modes, as UnityEngine.UI.Text uses them: text is measured (see TextMeasure), not rasterised.
using UnityEngine.UI;

namespace UnityEngine
{
    public enum HorizontalWrapMode
    {
        Wrap = 0,
        Overflow = 1
    }

    public enum VerticalWrapMode
    {
        Truncate = 0,
        Overflow = 1
    }

    public struct TextGenerationSettings
    {
        public int fontSize;
        public bool richText;
        public HorizontalWrapMode horizontalOverflow;
        public Vector2 generationExtents;
    }

    public sealed class TextGenerator
    {
        public float GetPreferredWidth(string str, TextGenerationSettings settings)
        {
            return TextMeasure.PreferredWidth(TextMeasure.Visible(str, settings.richText), settings.fontSize, 0f);
        }

        // Wrapped at the extents' width unless the text overflows horizontally.
        public float GetPreferredHeight(string str, TextGenerationSettings settings)
        {
            float wrapAt = settings.horizontalOverflow == HorizontalWrapMode.Wrap ? settings.generationExtents.x : 0f;
            return TextMeasure.PreferredHeight(TextMeasure.Visible(str, settings.richText), settings.fontSize, 0f, 1f, wrapAt);
        }
    }
}
