// Stand-in helper for Unity's UnityEngine.UI.InputField and TMPro.TMP_InputField: the text rules both fields apply.
using System;
using System.Text;

namespace UnityEngine.UI
{
    internal static class InputRules
    {
        public static string Filter(string value, int characterLimit, Func<string, int, char, char> validate, bool integer, bool decimalNumber)
        {
            // Line breaks and tabs are always removed here; Unity removes them only for a
            // single-line field.
            value = (value ?? string.Empty).Replace("\0", string.Empty).Replace("\n", string.Empty).Replace("\t", string.Empty);
            if (validate == null && !integer && !decimalNumber)
                return characterLimit > 0 && value.Length > characterLimit ? value.Substring(0, characterLimit) : value;
            var sb = new StringBuilder();
            foreach (char ch in value)
            {
                if (characterLimit > 0 && sb.Length >= characterLimit) break;
                string current = sb.ToString();
                char c = validate != null ? validate(current, current.Length, ch) : Validate(current, current.Length, ch, decimalNumber);
                if (c != 0) sb.Append(c);
            }
            return sb.ToString();
        }

        // Digits; a minus sign only first; for decimals one point or comma.
        public static char Validate(string text, int pos, char ch, bool decimalNumber)
        {
            bool cursorBeforeDash = pos == 0 && text.Length > 0 && text[0] == '-';
            if (cursorBeforeDash) return '\0';
            if (ch >= '0' && ch <= '9') return ch;
            if (ch == '-' && pos == 0) return ch;
            if ((ch == '.' || ch == ',') && decimalNumber && text.IndexOf('.') == -1 && text.IndexOf(',') == -1) return ch;
            return '\0';
        }
    }
}
