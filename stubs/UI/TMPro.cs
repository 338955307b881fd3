// Stand-in for TextMeshPro (namespace TMPro); neither Unity nor TextMeshPro is rebuilt here.
// A text keeps its string, font, size and colour; its preferred size is estimated from the text's
// length and font size (a glyph is fontSize/2 wide, a line fontSize*1.2 high, words wrapped to the given width).
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public abstract class TMP_Text : MaskableGraphic
    {
        public const float GlyphWidth = 0.5f, LineHeight = 1.2f;
        static readonly Regex s_Tags = new Regex("<[^<>]*>");

        [SerializeField] protected string m_text = "";
        [SerializeField] TMP_FontAsset m_fontAsset;
        [SerializeField] float m_fontSize = 36f;
        public bool richText = true;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; SetVerticesDirty(); } }
        public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; SetAllDirty(); } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; SetVerticesDirty(); } }

        public float alpha
        {
            get { return color.a; }
            set { var c = color; c.a = value; color = c; }
        }

        string Visible(string s)
        {
            s = s ?? "";
            return richText ? s_Tags.Replace(s, "") : s;
        }

        // width <= 0: no wrapping. Words wrap greedily at the width; a word longer than a line is cut.
        public Vector2 GetPreferredValues(string text, float width, float height)
        {
            string s = Visible(text);
            if (s.Length == 0) return Vector2.zero;
            float glyph = fontSize * GlyphWidth;
            int perLine = width > 0f && glyph > 0f ? Math.Max(1, (int)(width / glyph)) : int.MaxValue;
            int lines = 0, widest = 0;
            foreach (var paragraph in s.Replace("\r", "").Split('\n'))
            {
                int current = 0;
                lines++;
                foreach (var word in paragraph.Split(' '))
                {
                    int w = word.Length;
                    int needed = current == 0 ? w : current + 1 + w;
                    if (needed <= perLine) { current = needed; continue; }
                    if (current > 0) { widest = Math.Max(widest, current); lines++; }
                    while (w > perLine) { widest = perLine; lines++; w -= perLine; }
                    current = w;
                }
                widest = Math.Max(widest, current);
            }
            return new Vector2(widest * glyph, lines * fontSize * LineHeight);
        }
    }

    public class TextMeshProUGUI : TMP_Text { }
}
