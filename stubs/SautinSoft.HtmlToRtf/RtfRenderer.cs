// Part of the stand-in for the SautinSoft HTML-to-RTF converter (SautinSoft.HtmlToRtf.dll).
// Internal: writes the HTML element tree as an RTF document: paragraphs and line breaks, bold,
// italic, underline, strike, super/subscript, colours, sizes and fonts, alignment, lists, links
// (HYPERLINK fields), PNG/JPEG images (embedded when their file can be read) and tables as RTF
// rows. A table inside a table cell is written as lines of tab-separated cells.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SautinSoft
{
    internal sealed class RtfRenderer
    {
        private const int PageWidth = 9360;

        private static readonly Encoding Ansi = Encoding.GetEncoding(1252, EncoderFallback.ExceptionFallback, DecoderFallback.ExceptionFallback);

        private static readonly HashSet<string> Hidden = new HashSet<string> { "head", "title", "script", "style", "meta", "link", "xml" };

        private static readonly HashSet<string> BlockNames = new HashSet<string>
        {
            "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "pre", "address", "center", "dl", "dt", "dd",
            "form", "section", "article", "header", "footer", "body", "caption"
        };

        private static readonly Dictionary<string, int> NamedColors = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase)
        {
            { "black", 0x000000 }, { "white", 0xFFFFFF }, { "red", 0xFF0000 }, { "green", 0x008000 }, { "blue", 0x0000FF },
            { "gray", 0x808080 }, { "grey", 0x808080 }, { "silver", 0xC0C0C0 }, { "maroon", 0x800000 }, { "purple", 0x800080 },
            { "navy", 0x000080 }, { "teal", 0x008080 }, { "olive", 0x808000 }, { "yellow", 0xFFFF00 }, { "orange", 0xFFA500 },
            { "fuchsia", 0xFF00FF }, { "magenta", 0xFF00FF }, { "aqua", 0x00FFFF }, { "cyan", 0x00FFFF }, { "lime", 0x00FF00 }
        };

        private readonly HtmlToRtf _options;
        private readonly bool _ansi;
        private readonly List<int> _colors = new List<int>();
        private readonly List<string> _fonts = new List<string> { "Arial", "Courier New" };
        private readonly Stack<string> _paragraphs = new Stack<string>();
        private readonly Stack<string> _alignments = new Stack<string>();
        private StringBuilder _out = new StringBuilder();
        private string _pendingPard;
        private bool _lineHasContent;
        private bool _lastWasSpace = true;
        private int _pendingBreaks;
        private int _cellDepth;
        private int _preDepth;
        private int _listDepth;

        internal RtfRenderer(HtmlToRtf options, bool ansi)
        {
            _options = options;
            _ansi = ansi;
            _colors.Add(0x0000FF);
            _paragraphs.Push("\\pard ");
            _alignments.Push(string.Empty);
        }

        internal string Render(HtmlNode root)
        {
            RenderChildren(root);
            EndParagraph();
            var document = new StringBuilder();
            document.Append("{\\rtf1\\ansi\\ansicpg1252\\deff0\\uc1\r\n{\\fonttbl");
            for (var i = 0; i < _fonts.Count; i++)
            {
                document.Append("{\\f").Append(i).Append(i == 1 ? "\\fmodern" : "\\fswiss").Append("\\fcharset0 ")
                    .Append(Escape(_fonts[i])).Append(";}");
            }
            document.Append("}\r\n{\\colortbl ;");
            foreach (var color in _colors)
            {
                document.Append("\\red").Append((color >> 16) & 0xFF).Append("\\green").Append((color >> 8) & 0xFF)
                    .Append("\\blue").Append(color & 0xFF).Append(';');
            }
            document.Append("}\r\n\\viewkind4\\pard\\f0\\fs20 ").Append(_out).Append("}\r\n");
            return document.ToString();
        }

        private void RenderChildren(HtmlNode node)
        {
            foreach (var child in node.Children)
            {
                RenderNode(child);
            }
        }

        private void RenderNode(HtmlNode node)
        {
            if (node.IsText)
            {
                WriteText(node.Text);
                return;
            }
            if (Hidden.Contains(node.Name))
            {
                return;
            }
            switch (node.Name)
            {
                case "br":
                    _pendingBreaks++;
                    return;
                case "img":
                    WriteImage(node);
                    return;
                case "hr":
                    StartBlock(node, "\\brdrb\\brdrs\\brdrw10\\brsp20");
                    _lineHasContent = true;
                    EndBlock();
                    return;
                case "table":
                    if (_options.PreserveTables && _cellDepth == 0)
                    {
                        RenderTable(node);
                    }
                    else
                    {
                        RenderTableAsLines(node);
                    }
                    return;
                case "a":
                    RenderLink(node);
                    return;
                case "ul":
                case "ol":
                    RenderList(node);
                    return;
            }

            var block = BlockNames.Contains(node.Name);
            if (block)
            {
                StartBlock(node, node.Name == "blockquote" ? "\\li" + (720 * (_listDepth + 1)) : null);
            }
            if (node.Name == "pre")
            {
                _preDepth++;
            }
            var codes = Formatting(node);
            if (codes.Length > 0)
            {
                _out.Append('{').Append(codes).Append(' ');
            }
            RenderChildren(node);
            if (codes.Length > 0)
            {
                _out.Append('}');
            }
            if (node.Name == "pre")
            {
                _preDepth--;
            }
            if (block)
            {
                EndBlock();
            }
        }

        // ----- paragraphs -----

        private void StartBlock(HtmlNode node, string extra)
        {
            EndParagraph();
            var align = Alignment(node) ?? _alignments.Peek();
            _alignments.Push(align);
            var format = "\\pard" + (_cellDepth > 0 ? "\\intbl" : string.Empty)
                                  + (_listDepth > 0 && extra == null ? "\\li" + (720 * _listDepth) : string.Empty)
                                  + (extra ?? string.Empty) + align + " ";
            _paragraphs.Push(format);
            // Written at once, outside any formatting group the block opens, so that it still holds
            // when the paragraph ends after that group has closed.
            _pendingPard = format;
            FlushPard();
        }

        private void EndBlock()
        {
            EndParagraph();
            _paragraphs.Pop();
            _alignments.Pop();
            _pendingPard = _paragraphs.Peek();
        }

        /// <summary>Closes the paragraph being written; a lone line break makes an empty paragraph.</summary>
        private void EndParagraph()
        {
            if (_pendingBreaks > 0)
            {
                if (_lineHasContent)
                {
                    for (var i = 1; i < _pendingBreaks; i++)
                    {
                        _out.Append("\\line ");
                    }
                }
                else
                {
                    FlushPard();
                    _lineHasContent = true;
                }
                _pendingBreaks = 0;
            }
            if (_lineHasContent)
            {
                _out.Append("\\par\r\n");
                _lineHasContent = false;
            }
            _lastWasSpace = true;
        }

        private void FlushPard()
        {
            if (_pendingPard != null)
            {
                _out.Append(_pendingPard);
                _pendingPard = null;
            }
        }

        private void BeginContent()
        {
            FlushPard();
            for (; _pendingBreaks > 0; _pendingBreaks--)
            {
                _out.Append("\\line ");
                _lastWasSpace = true;
            }
            _lineHasContent = true;
        }

        private string Alignment(HtmlNode node)
        {
            if (!_options.PreserveAlignment)
            {
                return null;
            }
            if (node.Name == "center")
            {
                return "\\qc";
            }
            var align = node.Style("text-align") ?? node.Attribute("align");
            switch ((align ?? string.Empty).ToLowerInvariant())
            {
                case "center":
                    return "\\qc";
                case "right":
                    return "\\qr";
                case "justify":
                    return "\\qj";
                case "left":
                    return "\\ql";
                default:
                    return null;
            }
        }

        // ----- text -----

        private void WriteText(string text)
        {
            if (_preDepth > 0)
            {
                var lines = text.Replace("\r\n", "\n").Split('\n');
                for (var i = 0; i < lines.Length; i++)
                {
                    if (i > 0)
                    {
                        _pendingBreaks++;
                    }
                    if (lines[i].Length > 0)
                    {
                        BeginContent();
                        _out.Append(Escape(lines[i]));
                    }
                }
                return;
            }
            text = Regex.Replace(text, "[ \\t\\r\\n\\f]+", " ");
            if (_lastWasSpace || (!_lineHasContent && _pendingBreaks == 0) || _pendingBreaks > 0)
            {
                text = text.TrimStart(' ');
            }
            if (text.Length == 0)
            {
                return;
            }
            BeginContent();
            _out.Append(Escape(text));
            _lastWasSpace = text.EndsWith(" ", StringComparison.Ordinal);
        }

        private string Escape(string text)
        {
            var rtf = new StringBuilder();
            foreach (var c in text)
            {
                switch (c)
                {
                    case '\\':
                        rtf.Append("\\\\");
                        continue;
                    case '{':
                        rtf.Append("\\{");
                        continue;
                    case '}':
                        rtf.Append("\\}");
                        continue;
                    case '\t':
                        rtf.Append("\\tab ");
                        continue;
                    case '\u00A0':
                        rtf.Append("\\~");
                        continue;
                    case '\u00AD':
                        continue;
                }
                if (c < 0x80)
                {
                    rtf.Append(c);
                    continue;
                }
                var ansi = AnsiByte(c);
                if (_ansi && ansi >= 0)
                {
                    rtf.Append("\\'").Append(ansi.ToString("x2"));
                }
                else
                {
                    rtf.Append("\\u").Append((short)c).Append(ansi >= 0 ? "\\'" + ansi.ToString("x2") : "?");
                }
            }
            return rtf.ToString();
        }

        private static int AnsiByte(char c)
        {
            try
            {
                var bytes = Ansi.GetBytes(new[] { c });
                return bytes.Length == 1 ? bytes[0] : -1;
            }
            catch (EncoderFallbackException)
            {
                return -1;
            }
        }

        // ----- character formatting -----

        private string Formatting(HtmlNode node)
        {
            var codes = new StringBuilder();
            switch (node.Name)
            {
                case "b":
                case "strong":
                case "th":
                    codes.Append("\\b");
                    break;
                case "i":
                case "em":
                case "cite":
                case "var":
                case "dfn":
                    codes.Append("\\i");
                    break;
                case "u":
                case "ins":
                    codes.Append("\\ul");
                    break;
                case "s":
                case "strike":
                case "del":
                    codes.Append("\\strike");
                    break;
                case "sup":
                    codes.Append("\\super");
                    break;
                case "sub":
                    codes.Append("\\sub");
                    break;
                case "code":
                case "tt":
                case "kbd":
                case "samp":
                case "pre":
                    codes.Append("\\f1");
                    break;
                case "h1":
                case "h2":
                case "h3":
                case "h4":
                case "h5":
                case "h6":
                    codes.Append("\\b\\fs").Append(new[] { 48, 36, 28, 24, 20, 16 }[node.Name[1] - '1']);
                    break;
                case "font":
                    AppendColor(codes, node.Attribute("color"));
                    if (int.TryParse(node.Attribute("size"), out var size) && size >= 1 && size <= 7)
                    {
                        codes.Append("\\fs").Append(new[] { 16, 20, 24, 28, 36, 48, 72 }[size - 1]);
                    }
                    AppendFont(codes, node.Attribute("face"));
                    break;
            }
            if (_options.PreserveHttpCss)
            {
                var weight = node.Style("font-weight");
                if (weight != null)
                {
                    codes.Append(weight == "bold" || weight == "bolder" || (int.TryParse(weight, out var w) && w >= 600) ? "\\b" : "\\b0");
                }
                var style = node.Style("font-style");
                if (style != null)
                {
                    codes.Append(style == "italic" || style == "oblique" ? "\\i" : "\\i0");
                }
                var decoration = node.Style("text-decoration") ?? string.Empty;
                if (decoration.Contains("underline"))
                {
                    codes.Append("\\ul");
                }
                if (decoration.Contains("line-through"))
                {
                    codes.Append("\\strike");
                }
                AppendColor(codes, node.Style("color"));
                var fontSize = HalfPoints(node.Style("font-size"));
                if (fontSize > 0)
                {
                    codes.Append("\\fs").Append(fontSize);
                }
                AppendFont(codes, node.Style("font-family"));
            }
            return codes.ToString();
        }

        private void AppendColor(StringBuilder codes, string value)
        {
            var rgb = ParseColor(value);
            if (rgb < 0)
            {
                return;
            }
            var index = _colors.IndexOf(rgb);
            if (index < 0)
            {
                _colors.Add(rgb);
                index = _colors.Count - 1;
            }
            codes.Append("\\cf").Append(index + 1);
        }

        private void AppendFont(StringBuilder codes, string families)
        {
            var family = (families ?? string.Empty).Split(',').Select(f => f.Trim().Trim('\'', '"')).FirstOrDefault(f => f.Length > 0);
            if (family == null)
            {
                return;
            }
            var index = _fonts.FindIndex(f => f.Equals(family, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
            {
                _fonts.Add(family);
                index = _fonts.Count - 1;
            }
            codes.Append("\\f").Append(index);
        }

        private static int ParseColor(string value)
        {
            value = (value ?? string.Empty).Trim();
            if (NamedColors.TryGetValue(value, out var named))
            {
                return named;
            }
            var hex = Regex.Match(value, "^#([0-9a-fA-F]{6}|[0-9a-fA-F]{3})$");
            if (hex.Success)
            {
                var digits = hex.Groups[1].Value;
                if (digits.Length == 3)
                {
                    digits = string.Concat(digits.Select(d => new string(d, 2)));
                }
                return int.Parse(digits, NumberStyles.HexNumber);
            }
            var rgb = Regex.Match(value, "^rgb\\(\\s*(\\d+)\\s*,\\s*(\\d+)\\s*,\\s*(\\d+)\\s*\\)$", RegexOptions.IgnoreCase);
            if (rgb.Success)
            {
                return (Math.Min(255, int.Parse(rgb.Groups[1].Value)) << 16) | (Math.Min(255, int.Parse(rgb.Groups[2].Value)) << 8)
                       | Math.Min(255, int.Parse(rgb.Groups[3].Value));
            }
            return -1;
        }

        /// <summary>A CSS font size in RTF half-points (pt, px or a keyword), or 0.</summary>
        private static int HalfPoints(string value)
        {
            var match = Regex.Match(value ?? string.Empty, "^([0-9.]+)\\s*(pt|px)?$", RegexOptions.IgnoreCase);
            if (match.Success && double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var size))
            {
                var points = match.Groups[2].Value.Equals("pt", StringComparison.OrdinalIgnoreCase) ? size : size * 0.75;
                return (int)Math.Round(points * 2);
            }
            switch ((value ?? string.Empty).ToLowerInvariant())
            {
                case "x-small":
                    return 15;
                case "small":
                    return 20;
                case "medium":
                    return 24;
                case "large":
                    return 27;
                case "x-large":
                    return 36;
                default:
                    return 0;
            }
        }

        // ----- links and lists -----

        private void RenderLink(HtmlNode node)
        {
            var href = node.Attribute("href");
            if (string.IsNullOrWhiteSpace(href) || href.StartsWith("#", StringComparison.Ordinal))
            {
                RenderChildren(node);
                return;
            }
            BeginContent();
            _out.Append("{\\field{\\*\\fldinst{HYPERLINK \"").Append(Escape(href.Trim().Replace("\"", "%22")))
                .Append("\"}}{\\fldrslt{\\ul\\cf1 ");
            var length = _out.Length;
            RenderChildren(node);
            if (_out.Length == length)
            {
                _out.Append(Escape(href.Trim()));
            }
            _out.Append("}}}");
        }

        private void RenderList(HtmlNode list)
        {
            EndParagraph();
            _listDepth++;
            var number = int.TryParse(list.Attribute("start"), out var start) ? start : 1;
            foreach (var child in list.Children)
            {
                if (child.IsText || child.Name != "li")
                {
                    RenderNode(child);
                    continue;
                }
                StartBlock(child, "\\fi-360\\li" + (720 * _listDepth));
                BeginContent();
                _out.Append(list.Name == "ol" ? (number++).ToString(CultureInfo.InvariantCulture) + ".\\tab " : "\\bullet\\tab ");
                _lastWasSpace = true;
                RenderChildren(child);
                EndBlock();
            }
            _listDepth--;
            _pendingPard = _paragraphs.Peek();
        }

        // ----- tables -----

        private static List<HtmlNode> Rows(HtmlNode table)
        {
            var rows = new List<HtmlNode>();
            foreach (var child in table.Children.Where(c => !c.IsText))
            {
                if (child.Name == "tr")
                {
                    rows.Add(child);
                }
                else if (child.Name == "thead" || child.Name == "tbody" || child.Name == "tfoot")
                {
                    rows.AddRange(child.Children.Where(c => !c.IsText && c.Name == "tr"));
                }
            }
            return rows;
        }

        private static List<HtmlNode> Cells(HtmlNode row) =>
            row.Children.Where(c => !c.IsText && (c.Name == "td" || c.Name == "th")).ToList();

        private static int Twips(string value, int whole)
        {
            var match = Regex.Match(value ?? string.Empty, "^\\s*([0-9.]+)\\s*(%|px)?\\s*$");
            if (!match.Success || !double.TryParse(match.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number))
            {
                return 0;
            }
            return match.Groups[2].Value == "%" ? (int)(whole * number / 100) : (int)(number * 15);
        }

        private void RenderTable(HtmlNode table)
        {
            EndParagraph();
            var tableWidth = Twips(table.Attribute("width") ?? table.Style("width"), PageWidth);
            tableWidth = tableWidth > 0 ? tableWidth : PageWidth;
            var border = int.TryParse(table.Attribute("border"), out var b) && b > 0;
            foreach (var row in Rows(table))
            {
                var cells = Cells(row);
                if (cells.Count == 0)
                {
                    continue;
                }
                var widths = cells.Select(c => Twips(c.Attribute("width") ?? c.Style("width"), tableWidth)).ToList();
                var free = cells.Count(c => Twips(c.Attribute("width") ?? c.Style("width"), tableWidth) == 0);
                var share = free == 0 ? 0 : Math.Max(300, (tableWidth - widths.Sum()) / free);
                _out.Append("\\trowd\\trgaph108\\trleft0").Append(_options.TableAutoFit ? "\\trautofit1" : string.Empty);
                var right = 0;
                for (var i = 0; i < cells.Count; i++)
                {
                    if (border)
                    {
                        _out.Append("\\clbrdrt\\brdrs\\brdrw10\\clbrdrl\\brdrs\\brdrw10\\clbrdrb\\brdrs\\brdrw10\\clbrdrr\\brdrs\\brdrw10");
                    }
                    right += widths[i] > 0 ? widths[i] : share;
                    _out.Append("\\cellx").Append(right);
                }
                _out.Append("\r\n");
                foreach (var cell in cells)
                {
                    RenderCell(cell);
                }
                _out.Append("\\row\r\n");
            }
            _lineHasContent = false;
            _pendingPard = _paragraphs.Peek();
        }

        private void RenderCell(HtmlNode cell)
        {
            var saved = _out;
            _out = new StringBuilder();
            _cellDepth++;
            var align = Alignment(cell) ?? _alignments.Peek();
            _alignments.Push(align);
            var format = "\\pard\\intbl" + align + " ";
            _paragraphs.Push(format);
            _pendingPard = format;
            FlushPard();
            _lineHasContent = false;
            _lastWasSpace = true;
            _pendingBreaks = 0;

            var codes = Formatting(cell);
            if (codes.Length > 0)
            {
                _out.Append('{').Append(codes).Append(' ');
            }
            RenderChildren(cell);
            if (codes.Length > 0)
            {
                _out.Append('}');
            }
            if (_pendingBreaks > 1 && _lineHasContent)
            {
                for (var i = 1; i < _pendingBreaks; i++)
                {
                    _out.Append("\\line ");
                }
            }
            _pendingBreaks = 0;
            FlushPard();

            var content = Regex.Replace(_out.ToString(), "\\\\par\\r\\n(\\}*)$", "$1");
            _paragraphs.Pop();
            _alignments.Pop();
            _cellDepth--;
            _out = saved;
            if (!content.StartsWith("\\pard", StringComparison.Ordinal))
            {
                _out.Append(format);
            }
            _out.Append(content).Append("\\cell ");
            _lineHasContent = false;
        }

        private void RenderTableAsLines(HtmlNode table)
        {
            foreach (var row in Rows(table))
            {
                StartBlock(row, null);
                var first = true;
                foreach (var cell in Cells(row))
                {
                    if (!first)
                    {
                        BeginContent();
                        _out.Append("\\tab ");
                        _lastWasSpace = true;
                    }
                    first = false;
                    var codes = Formatting(cell);
                    if (codes.Length > 0)
                    {
                        _out.Append('{').Append(codes).Append(' ');
                    }
                    RenderChildren(cell);
                    if (codes.Length > 0)
                    {
                        _out.Append('}');
                    }
                }
                EndBlock();
            }
        }

        // ----- images -----

        private void WriteImage(HtmlNode node)
        {
            if (!_options.PreserveImages)
            {
                return;
            }
            var data = ImageLoader.Load(node.Attribute("src"), _options.BaseURL);
            if (data == null || !ImageLoader.TryGetSize(data, out var blip, out var width, out var height))
            {
                return;
            }
            var goalWidth = Twips(node.Attribute("width") ?? node.Style("width"), PageWidth);
            var goalHeight = Twips(node.Attribute("height") ?? node.Style("height"), PageWidth);
            if (goalWidth == 0 && goalHeight == 0)
            {
                goalWidth = width * 15;
                goalHeight = height * 15;
            }
            else if (goalWidth == 0)
            {
                goalWidth = height == 0 ? width * 15 : goalHeight * width / height;
            }
            else if (goalHeight == 0)
            {
                goalHeight = width == 0 ? height * 15 : goalWidth * height / width;
            }
            BeginContent();
            _out.Append("{\\pict\\").Append(blip).Append("\\picw").Append(width).Append("\\pich").Append(height)
                .Append("\\picwgoal").Append(goalWidth).Append("\\pichgoal").Append(goalHeight).Append("\r\n");
            for (var i = 0; i < data.Length; i++)
            {
                _out.Append(data[i].ToString("x2"));
                if (i % 64 == 63)
                {
                    _out.Append("\r\n");
                }
            }
            _out.Append("}");
            _lastWasSpace = false;
        }
    }

    internal static class ImageLoader
    {
        /// <summary>The bytes of a data: URI, a local file (path or file: URI, or relative to the base), or null.</summary>
        internal static byte[] Load(string source, string baseUrl)
        {
            if (string.IsNullOrWhiteSpace(source))
            {
                return null;
            }
            source = source.Trim();
            try
            {
                if (source.StartsWith("data:", StringComparison.OrdinalIgnoreCase))
                {
                    var comma = source.IndexOf(',');
                    return comma > 0 && source.Substring(0, comma).EndsWith(";base64", StringComparison.OrdinalIgnoreCase)
                        ? Convert.FromBase64String(source.Substring(comma + 1))
                        : null;
                }
                if (Uri.TryCreate(source, UriKind.Absolute, out var uri) && !uri.IsFile)
                {
                    return null;
                }
                var path = uri != null && uri.IsFile ? uri.LocalPath : source;
                if (!Path.IsPathRooted(path) && !string.IsNullOrEmpty(baseUrl))
                {
                    var basePath = Uri.TryCreate(baseUrl, UriKind.Absolute, out var baseUri) && baseUri.IsFile ? baseUri.LocalPath : baseUrl;
                    path = Path.Combine(basePath, Uri.UnescapeDataString(path));
                }
                return File.Exists(path) ? File.ReadAllBytes(path) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>The RTF blip kind and pixel size of a PNG or JPEG image.</summary>
        internal static bool TryGetSize(byte[] data, out string blip, out int width, out int height)
        {
            blip = null;
            width = height = 0;
            if (data.Length > 24 && data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E && data[3] == 0x47)
            {
                blip = "pngblip";
                width = BigEndian(data, 16, 4);
                height = BigEndian(data, 20, 4);
                return true;
            }
            if (data.Length > 4 && data[0] == 0xFF && data[1] == 0xD8)
            {
                var i = 2;
                while (i + 9 < data.Length)
                {
                    if (data[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    var marker = data[i + 1];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        blip = "jpegblip";
                        height = BigEndian(data, i + 5, 2);
                        width = BigEndian(data, i + 7, 2);
                        return true;
                    }
                    i += 2 + BigEndian(data, i + 2, 2);
                }
            }
            return false;
        }

        private static int BigEndian(byte[] data, int offset, int count)
        {
            var value = 0;
            for (var i = 0; i < count; i++)
            {
                value = (value << 8) | data[offset + i];
            }
            return value;
        }
    }
}
