// Stand-in helper for Unity's text layout (UnityEngine.UI.Text, TextGenerator, TMPro.TMP_Text): nothing is rasterised, so text
// is measured with fixed em widths: a CJK or full-width character one em, a space 0.3 em, any other character 0.55 em; a line is 1.15 em high.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine.UI
{
    internal static class TextMeasure
    {
        const float LineHeight = 1.15f;

        static readonly Regex s_Tags = new Regex(@"</?(b|i|u|s|size|color|material|quad|font|align|sup|sub|mark|alpha|cspace|line-height|noparse|nobr)(=[^>]*)?>", RegexOptions.IgnoreCase);

        public static string Visible(string text, bool richText) => richText ? s_Tags.Replace(text ?? string.Empty, string.Empty) : text ?? string.Empty;

        public static float CharWidth(char c, float fontSize)
        {
            if (c == ' ') return 0.3f * fontSize;
            if (c >= '\u2E80' && c <= '\uFFEF') return fontSize;
            return 0.55f * fontSize;
        }

        // The lines the text falls into, wrapped at maxWidth when it is positive and finite.
        public static List<float> LineWidths(string text, float fontSize, float spacing, float maxWidth)
        {
            var widths = new List<float>();
            bool wrap = maxWidth > 0f && !float.IsInfinity(maxWidth);
            foreach (var line in text.Split('\n'))
            {
                float w = 0f;
                foreach (char c in line)
                {
                    float cw = CharWidth(c, fontSize) + spacing;
                    if (wrap && w > 0f && w + cw > maxWidth)
                    {
                        widths.Add(w);
                        w = 0f;
                    }
                    w += cw;
                }
                widths.Add(w);
            }
            return widths;
        }

        public static float PreferredWidth(string text, float fontSize, float spacing)
        {
            float max = 0f;
            foreach (var w in LineWidths(text, fontSize, spacing, 0f)) max = Mathf.Max(max, w);
            return max;
        }

        public static float PreferredHeight(string text, float fontSize, float spacing, float lineSpacing, float maxWidth)
        {
            if (string.IsNullOrEmpty(text)) return 0f;
            return LineWidths(text, fontSize, spacing, maxWidth).Count * fontSize * LineHeight * lineSpacing;
        }
    }
}
