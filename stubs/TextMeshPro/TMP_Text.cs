// Stand-in for TextMesh Pro's text components (TMPro; own code, not the package's): rich-text parse and a fixed-width layout.
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    // Low byte: horizontal (1 left, 2 centre); high byte: vertical (1 top, 2 middle).
    public enum TextAlignmentOptions { TopLeft = 0x101, Left = 0x201, Center = 0x202 }

    public class TMP_FontAsset : ScriptableObject { }

    public class TMP_SubMeshUI : MaskableGraphic { }

    public struct TMP_CharacterInfo
    {
        public char character;
        public Vector3 bottomLeft, topLeft, topRight;
    }

    public struct TMP_LinkInfo
    {
        public int linkTextfirstCharacterIndex;
    }

    public class TMP_TextInfo
    {
        public int characterCount, lineCount, linkCount;
        public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
        public TMP_LinkInfo[] linkInfo = new TMP_LinkInfo[0];
    }

    public class TextMeshProUGUI : TMP_Text { }

    public class TMP_Text : MaskableGraphic
    {
        static readonly HashSet<string> RichTags = new HashSet<string> {
            "#", "color", "b", "i", "u", "s", "size", "link", "sprite", "br", "align", "font", "font-weight",
            "mark", "sup", "sub", "material", "alpha", "cspace", "line-height", "line-indent", "voffset",
            "nobr", "noparse", "lowercase", "uppercase", "allcaps", "smallcaps", "margin", "margin-left",
            "margin-right", "mspace", "width", "indent", "style", "pos", "space", "page", "gradient", "rotate" };

        string _text = "";
        public string text { get => _text; set => _text = value ?? ""; }
        public TMP_FontAsset font { get; set; }
        public float fontSize { get; set; } = 36f;
        /// <summary>
        /// Auto-sizing, like font, is stored but never read by the layout, so the point size never
        /// changes to fit the rect, while TMP resizes text when auto-sizing is on.
        /// </summary>
        public bool enableAutoSizing { get; set; }
        public float lineSpacing { get; set; }
        public TextAlignmentOptions alignment { get; set; } = TextAlignmentOptions.TopLeft;

        readonly TMP_TextInfo _info = new TMP_TextInfo();
        (string, float, float, TextAlignmentOptions, float, float, float, float)? _laidOut;
        Bounds _bounds;
        float _preferredWidth, _preferredHeight;

        public TMP_TextInfo textInfo { get { Layout(false); return _info; } }
        public float preferredWidth { get { Layout(false); return _preferredWidth; } }
        public float preferredHeight { get { Layout(false); return _preferredHeight; } }
        public Bounds textBounds { get { Layout(false); return _bounds; } }

        public void ForceMeshUpdate(bool ignoreActiveState = false, bool forceTextReparsing = false) => Layout(true);

        public Vector2 GetRenderedValues()
        {
            Layout(false);
            return new Vector2(_bounds.size.x, _bounds.size.y);
        }

        // Name of the tag that starts at s[i] == '<' (lower case, no '/'), or null; end is the index of its '>'.
        internal static string TagAt(string s, int i, out int end, out bool closing)
        {
            closing = false;
            end = s.IndexOf('>', i + 1);
            int lt = s.IndexOf('<', i + 1);
            if (end < 0 || (lt >= 0 && lt < end)) return null;
            int j = i + 1;
            if (j < end && s[j] == '/') { closing = true; j++; }
            if (j < end && s[j] == '#') return "#";
            int k = j;
            while (k < end && s[k] != '=' && s[k] != ' ') k++;
            return k > j ? s.Substring(j, k - j).ToLowerInvariant() : null;
        }

        internal static bool IsRichTag(string name) => name != null && RichTags.Contains(name);

        static string TagValue(string s, int i, int end)
        {
            int eq = s.IndexOf('=', i, end - i);
            if (eq < 0) return "";
            string v = s.Substring(eq + 1, end - eq - 1).Trim();
            if (v.StartsWith("\"")) { int q = v.IndexOf('"', 1); return q > 0 ? v.Substring(1, q - 1) : v.Substring(1); }
            int sp = v.IndexOf(' ');
            return sp < 0 ? v : v.Substring(0, sp);
        }

        float ParseSize(string v, float current)
        {
            float Num(string t) => float.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : float.NaN;
            float n;
            if (v.EndsWith("%")) n = fontSize * Num(v.TrimEnd('%')) / 100f;
            else if (v.EndsWith("em")) n = fontSize * Num(v.Substring(0, v.Length - 2));
            else if (v.StartsWith("+") || v.StartsWith("-")) n = fontSize + Num(v);
            else n = Num(v.EndsWith("px") ? v.Substring(0, v.Length - 2) : v);
            return float.IsNaN(n) ? current : n;
        }

        // Splits the text into visible characters (with their point size) and links.
        void Parse(List<char> chars, List<float> sizes, List<TMP_LinkInfo> links)
        {
            string s = _text;
            float size = fontSize;
            bool noparse = false;
            int linkStart = -1;
            void CloseLink()
            {
                if (linkStart < 0) return;
                links.Add(new TMP_LinkInfo { linkTextfirstCharacterIndex = linkStart });
                linkStart = -1;
            }
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '<')
                {
                    string name = TagAt(s, i, out int end, out bool closing);
                    if (IsRichTag(name) && (!noparse || name == "noparse"))
                    {
                        // Only these five tags have an effect; every other known tag, such as b or
                        // color, is removed from the visible characters but changes nothing, while
                        // TMP applies them when it renders.
                        switch (name)
                        {
                            case "noparse": noparse = !closing; break;
                            case "br": if (!closing) { chars.Add('\n'); sizes.Add(size); } break;
                            case "sprite": if (!closing) { chars.Add('\u25A1'); sizes.Add(size); } break;
                            case "size": size = closing ? fontSize : ParseSize(TagValue(s, i, end), size); break;
                            case "link":
                                CloseLink();
                                if (!closing) linkStart = chars.Count;
                                break;
                        }
                        i = end;
                        continue;
                    }
                }
                if (c == '\\' && i + 1 < s.Length && s[i + 1] == 'n') { c = '\n'; i++; }
                if (c == '\r') continue;
                chars.Add(c);
                sizes.Add(size);
            }
            CloseLink();
        }

        static bool Blank(char c) => char.IsWhiteSpace(c) && c != '\u00A0';

        // Puts each character on a line at an x offset, wrapping at word boundaries past maxWidth
        // (no wrapping if maxWidth <= 0). Returns the line count and each line's width.
        static int Wrap(List<char> chars, List<float> sizes, float maxWidth, float[] xs, int[] lines, List<float> widths)
        {
            int line = 0, start = 0, space = -1;
            float x = 0;
            for (int i = 0; i < chars.Count; i++)
            {
                char c = chars[i];
                // Every character is half its point size wide, whatever the glyph or font, so at
                // 36 points "abc" spans 54 units, while TMP measures each glyph from the font
                // asset.
                float w = sizes[i] * 0.5f;
                if (c == '\n')
                {
                    xs[i] = x; lines[i] = line;
                    line++; x = 0; start = i + 1; space = -1;
                    continue;
                }
                if (Blank(c)) space = i;
                else if (maxWidth > 0 && x + w > maxWidth + 0.001f && i > start)
                {
                    line++; x = 0;
                    if (space >= start)
                    {
                        start = space + 1;
                        for (int k = start; k < i; k++) { xs[k] = x; lines[k] = line; x += sizes[k] * 0.5f; }
                    }
                    else start = i;
                    space = -1;
                }
                xs[i] = x; lines[i] = line;
                x += w;
            }
            int count = chars.Count == 0 ? 0 : line + 1;
            widths.Clear();
            for (int l = 0; l < count; l++) widths.Add(0f);
            for (int i = 0; i < chars.Count; i++)
                if (!Blank(chars[i])) widths[lines[i]] = Mathf.Max(widths[lines[i]], xs[i] + sizes[i] * 0.5f);
            return count;
        }

        void Layout(bool force)
        {
            RectTransform rt = rectTransform;
            Rect r = rt != null ? rt.rect : default(Rect);
            var key = (_text, fontSize, lineSpacing, alignment, r.xMin, r.yMin, r.width, r.height);
            if (!force && _laidOut.HasValue && _laidOut.Value.Equals(key)) return;
            _laidOut = key;

            var chars = new List<char>();
            var sizes = new List<float>();
            var links = new List<TMP_LinkInfo>();
            Parse(chars, sizes, links);
            int n = chars.Count;
            var xs = new float[n];
            var lineOf = new int[n];
            var widths = new List<float>();

            Wrap(chars, sizes, 0f, xs, lineOf, widths);
            _preferredWidth = 0f;
            foreach (float w in widths) _preferredWidth = Mathf.Max(_preferredWidth, w);

            int lineCount = Wrap(chars, sizes, r.width, xs, lineOf, widths);
            // Lines sit 1.2 times the base font size apart plus the line-spacing term, and each
            // glyph is 1.2 times its own size tall, instead of the font's line metrics that TMP
            // uses.
            float baseHeight = fontSize * 1.2f;
            float pitch = baseHeight + fontSize * 0.01f * lineSpacing;
            float height = lineCount > 0 ? (lineCount - 1) * pitch + baseHeight : 0f;
            _preferredHeight = height;

            // Only three alignments exist here, so text is left-aligned or centred, at the top or
            // in the middle; there is no right, bottom or justified layout as in TMP.
            int h = (int)alignment & 0xFF, v = (int)alignment >> 8;
            float top = v == 1 ? r.yMax : r.yMin + r.height / 2f + height / 2f;
            var info = new TMP_CharacterInfo[Mathf.Max(n, 1)];
            float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
            for (int i = 0; i < n; i++)
            {
                float lw = widths[lineOf[i]];
                float left = r.xMin + xs[i] + (h == 2 ? (r.width - lw) / 2f : 0f);
                float right = left + sizes[i] * 0.5f;
                float bottom = top - lineOf[i] * pitch - baseHeight;
                float ctop = bottom + sizes[i] * 1.2f;
                bool visible = !Blank(chars[i]);
                info[i] = new TMP_CharacterInfo {
                    character = chars[i],
                    bottomLeft = new Vector3(left, bottom, 0f), topLeft = new Vector3(left, ctop, 0f),
                    topRight = new Vector3(right, ctop, 0f) };
                if (!visible) continue;
                minX = Mathf.Min(minX, left); maxX = Mathf.Max(maxX, right);
                minY = Mathf.Min(minY, bottom); maxY = Mathf.Max(maxY, ctop);
            }
            _bounds = minX <= maxX
                ? new Bounds(new Vector3((minX + maxX) / 2f, (minY + maxY) / 2f, 0f), new Vector3(maxX - minX, maxY - minY, 0f))
                : new Bounds(new Vector3(r.xMin + r.width / 2f, r.yMin + r.height / 2f, 0f), Vector3.zero);

            _info.characterCount = n;
            _info.lineCount = lineCount;
            _info.characterInfo = info;
            _info.linkCount = links.Count;
            _info.linkInfo = links.ToArray();
        }
    }
}
