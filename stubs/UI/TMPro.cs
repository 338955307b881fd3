// Stand-in for TextMeshPro (namespace TMPro); neither Unity nor TextMeshPro is rebuilt here.
// A text keeps its string, font, size, colour and alignment; its preferred size is estimated from the text's
// length and font size (a glyph is fontSize/2 wide, a line fontSize*1.2 high, words wrapped to the given width).
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject { }

    public enum TextAlignmentOptions
    {
        TopLeft = 257, Top = 258, TopRight = 260, TopJustified = 264,
        Left = 513, Center = 514, Right = 516, Justified = 520,
        BottomLeft = 1025, Bottom = 1026, BottomRight = 1028, BottomJustified = 1032,
        MidlineLeft = 8193, Midline = 8194, MidlineRight = 8196
    }

    [Flags]
    public enum FontStyles
    {
        Normal = 0, Bold = 1, Italic = 2, Underline = 4, LowerCase = 8, UpperCase = 16, SmallCaps = 32,
        Strikethrough = 64, Superscript = 128, Subscript = 256, Highlight = 512
    }

    public abstract class TMP_Text : MaskableGraphic
    {
        public const float GlyphWidth = 0.5f, LineHeight = 1.2f;
        static readonly Regex s_Tags = new Regex("<[^<>]*>");

        [SerializeField] protected string m_text = "";
        [SerializeField] TMP_FontAsset m_fontAsset;
        [SerializeField] float m_fontSize = 36f;
        public float fontSizeMin = 18f;
        public float fontSizeMax = 72f;
        public bool enableAutoSizing;
        public TextAlignmentOptions alignment = TextAlignmentOptions.TopLeft;
        public FontStyles fontStyle = FontStyles.Normal;
        public bool richText = true;
        public int maxVisibleCharacters = 99999;

        public virtual string text { get { return m_text; } set { m_text = value ?? ""; SetVerticesDirty(); } }
        public TMP_FontAsset font { get { return m_fontAsset; } set { m_fontAsset = value; SetAllDirty(); } }
        public float fontSize { get { return m_fontSize; } set { m_fontSize = value; SetVerticesDirty(); } }

        public float alpha
        {
            get { return color.a; }
            set { var c = color; c.a = value; color = c; }
        }

        public void SetText(string sourceText) { text = sourceText; }
        public void ForceMeshUpdate() { }
        public void ForceMeshUpdate(bool ignoreActiveState, bool forceTextReparsing = false) { }

        // The text as it would be shown (rich-text tags removed).
        public string GetParsedText() { return Visible(m_text); }

        string Visible(string s)
        {
            s = s ?? "";
            return richText ? s_Tags.Replace(s, "") : s;
        }

        public float preferredWidth => GetPreferredValues(m_text, 0f, 0f).x;
        public float preferredHeight
        {
            get
            {
                var rt = rectTransform;
                return GetPreferredValues(m_text, rt != null ? rt.rect.width : 0f, 0f).y;
            }
        }

        public Vector2 GetPreferredValues() { return GetPreferredValues(m_text, 0f, 0f); }
        public Vector2 GetPreferredValues(float width, float height) { return GetPreferredValues(m_text, width, height); }
        public Vector2 GetPreferredValues(string text) { return GetPreferredValues(text, 0f, 0f); }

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
