// Stand-in for Unity's engine (UnityEngine): the immediate-mode GUI the scripts call from their GUI code
// (GUILayout, GUIStyle, GUIStyleState, TextClipping). A player here draws nothing and gets no GUI events:
// the calls keep the layout areas balanced and a toggle keeps the value it is given, as it does when not clicked.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextClipping
    {
        Overflow = 0,
        Clip = 1
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;

        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();

        public TextAnchor alignment { get; set; }

        public TextClipping clipping { get; set; }
    }

    public static class GUILayout
    {
        // the areas begun and not yet ended
        static readonly Stack<Rect> s_Areas = new Stack<Rect>();

        // each GUI pass starts with no area open, whatever the last one left
        internal static void BeginPass() => s_Areas.Clear();

        public static void BeginArea(Rect screenRect) => s_Areas.Push(screenRect);

        public static void BeginArea(Rect screenRect, Texture image) => s_Areas.Push(screenRect);

        public static void EndArea()
        {
            if (s_Areas.Count == 0)
                throw new ArgumentException("EndLayoutGroup: BeginLayoutGroup must be called first.");
            s_Areas.Pop();
        }

        public static void Label(string text) { }

        public static void Label(string text, GUIStyle style) { }

        public static bool Toggle(bool value, string text) => value;
    }
}
