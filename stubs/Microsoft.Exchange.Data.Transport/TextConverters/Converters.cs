// Stand-in for the Exchange text converters (Microsoft.Exchange.Data.TextConverters in
// Microsoft.Exchange.Data.Transport.dll) that the agent uses: HtmlToHtml, TextToHtml, RtfToHtml
// (through RtfPipe), HtmlToText and TextToText. HeaderFooterFormat is the format of the header
// and footer text the real converters can inject; no header or footer is set here, so it is kept
// as a setting only. Output is written in the input encoding unless said otherwise.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace Microsoft.Exchange.Data.TextConverters
{
    internal static class HtmlDocument
    {
        private static readonly Regex MetaCharset = new Regex(
            "<meta\\b[^>]*?charset\\s*=\\s*[\"']?\\s*([\\w.:-]+)[^>]*>", RegexOptions.IgnoreCase);

        private static readonly Regex HeadStart = new Regex("<head\\b[^>]*>", RegexOptions.IgnoreCase);

        private static readonly Regex HtmlStart = new Regex("<html\\b[^>]*>", RegexOptions.IgnoreCase);

        private static readonly Regex BodyStart = new Regex("<body\\b[^>]*>", RegexOptions.IgnoreCase);

        internal static string Meta(Encoding encoding) =>
            "<meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + encoding.WebName + "\">";

        /// <summary>
        /// A whole document (html, head and body elements) whose meta charset names the output encoding.
        /// </summary>
        internal static string Normalize(string html, Encoding encoding)
        {
            if (!HtmlStart.IsMatch(html) && !BodyStart.IsMatch(html))
            {
                html = "<html><head></head><body>" + html + "</body></html>";
            }
            if (MetaCharset.IsMatch(html))
            {
                return MetaCharset.Replace(html, Meta(encoding), 1);
            }
            var head = HeadStart.Match(html);
            if (head.Success)
            {
                return html.Insert(head.Index + head.Length, Meta(encoding));
            }
            var start = HtmlStart.Match(html);
            var at = start.Success ? start.Index + start.Length : 0;
            return html.Insert(at, "<head>" + Meta(encoding) + "</head>");
        }
    }

    /// <summary>Rewrites HTML in the output encoding as a whole document.</summary>
    public class HtmlToHtml : TextConverter
    {
        public Encoding InputEncoding { get; set; }

        public Encoding OutputEncoding { get; set; }

        public HeaderFooterFormat HeaderFooterFormat { get; set; }

        internal override Encoding SourceEncoding => InputEncoding;

        internal override Encoding TargetEncoding => OutputEncoding ?? InputEncoding ?? Encoding.UTF8;

        internal override bool HtmlOutput => true;

        internal override string ConvertText(string source) => HtmlDocument.Normalize(source, TargetEncoding);
    }

    /// <summary>Turns plain text into an HTML document: lines end in line breaks, runs of spaces are kept, links are made live.</summary>
    public class TextToHtml : TextConverter
    {
        private static readonly Regex Link = new Regex(
            "\\b(?:(?:https?|ftp)://|www\\.)[^\\s<>\"]+[^\\s<>\".,;:!?)\\]]", RegexOptions.IgnoreCase);

        public Encoding InputEncoding { get; set; }

        public HeaderFooterFormat HeaderFooterFormat { get; set; }

        internal override Encoding SourceEncoding => InputEncoding;

        internal override Encoding TargetEncoding => InputEncoding ?? Encoding.UTF8;

        internal override bool HtmlOutput => true;

        internal override string ConvertText(string source)
        {
            var lines = source.Replace("\r\n", "\n").Replace('\r', '\n').Split('\n');
            if (lines.Length > 1 && lines[lines.Length - 1].Length == 0)
            {
                lines = lines.Take(lines.Length - 1).ToArray();
            }
            var html = new StringBuilder();
            html.Append("<html><head>").Append(HtmlDocument.Meta(TargetEncoding)).Append("</head><body>\r\n<div>");
            for (var i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    html.Append("<br>\r\n");
                }
                html.Append(Line(lines[i]));
            }
            html.Append("</div>\r\n</body></html>\r\n");
            return html.ToString();
        }

        private static string Line(string line)
        {
            var html = new StringBuilder();
            var last = 0;
            var previousSpace = true;
            foreach (Match match in Link.Matches(line))
            {
                html.Append(Escape(line.Substring(last, match.Index - last), ref previousSpace));
                var target = match.Value.StartsWith("www.", StringComparison.OrdinalIgnoreCase) ? "http://" + match.Value : match.Value;
                html.Append("<a href=\"").Append(WebUtility.HtmlEncode(target)).Append("\">")
                    .Append(WebUtility.HtmlEncode(match.Value)).Append("</a>");
                last = match.Index + match.Length;
                previousSpace = false;
            }
            html.Append(Escape(line.Substring(last), ref previousSpace));
            return html.ToString();
        }

        /// <summary>Escapes markup characters; a space at the line start or after a space becomes a no-break space.</summary>
        private static string Escape(string text, ref bool previousSpace)
        {
            var html = new StringBuilder();
            foreach (var c in text.Replace("\t", "    "))
            {
                if (c == ' ')
                {
                    html.Append(previousSpace ? "&nbsp;" : " ");
                    previousSpace = true;
                    continue;
                }
                previousSpace = false;
                switch (c)
                {
                    case '&':
                        html.Append("&amp;");
                        break;
                    case '<':
                        html.Append("&lt;");
                        break;
                    case '>':
                        html.Append("&gt;");
                        break;
                    case '"':
                        html.Append("&quot;");
                        break;
                    default:
                        html.Append(c);
                        break;
                }
            }
            return html.ToString();
        }
    }

    /// <summary>Renders HTML as plain text: blocks on their own lines, list bullets, table cells split by tabs, link targets in angle brackets.</summary>
    public class HtmlToText : TextConverter
    {
        private static readonly HashSet<string> Hidden = new HashSet<string> { "head", "script", "style", "title", "xml" };

        private static readonly HashSet<string> Paragraphs = new HashSet<string> { "p", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "pre", "table", "ul", "ol", "dl" };

        private static readonly HashSet<string> Lines = new HashSet<string> { "div", "tr", "li", "dt", "dd", "address", "center", "section", "article", "header", "footer", "form", "hr", "caption" };

        public Encoding InputEncoding { get; set; }

        public HeaderFooterFormat HeaderFooterFormat { get; set; }

        internal override Encoding SourceEncoding => InputEncoding;

        internal override Encoding TargetEncoding => InputEncoding ?? Encoding.UTF8;

        internal override bool HtmlOutput => false;

        internal override string ConvertText(string source)
        {
            var text = new StringBuilder();
            var hidden = 0;
            var pre = 0;
            var lists = new Stack<int>();
            var cellInRow = 0;
            var links = new Stack<KeyValuePair<string, int>>();

            foreach (var token in HtmlTokenizer.Tokenize(source))
            {
                switch (token.Kind)
                {
                    case HtmlTokenKind.Text:
                        if (hidden > 0)
                        {
                            break;
                        }
                        var value = WebUtility.HtmlDecode(token.Raw).Replace('\u00A0', ' ');
                        if (pre > 0)
                        {
                            text.Append(value.Replace("\r\n", "\n"));
                            break;
                        }
                        value = Regex.Replace(value, "\\s+", " ");
                        if (value == " " && (text.Length == 0 || char.IsWhiteSpace(text[text.Length - 1])))
                        {
                            break;
                        }
                        if (text.Length == 0 || text[text.Length - 1] == '\n' || text[text.Length - 1] == '\t')
                        {
                            value = value.TrimStart();
                        }
                        text.Append(value);
                        break;
                    case HtmlTokenKind.StartTag:
                        if (Hidden.Contains(token.Name) && !token.SelfClosing)
                        {
                            hidden++;
                        }
                        else if (token.Name == "br")
                        {
                            TrimLineEnd(text);
                            text.Append('\n');
                        }
                        else if (token.Name == "pre")
                        {
                            Break(text, 2);
                            pre++;
                        }
                        else if (Paragraphs.Contains(token.Name))
                        {
                            Break(text, 2);
                            if (token.Name == "ul" || token.Name == "ol")
                            {
                                lists.Push(token.Name == "ol" ? 1 : 0);
                            }
                        }
                        else if (token.Name == "li")
                        {
                            Break(text, 1);
                            var number = lists.Count > 0 ? lists.Pop() : 0;
                            text.Append(new string(' ', Math.Max(0, lists.Count) * 2));
                            text.Append(number > 0 ? number + ". " : "* ");
                            lists.Push(number > 0 ? number + 1 : 0);
                        }
                        else if (token.Name == "hr")
                        {
                            Break(text, 1);
                            text.Append("________________________________\n");
                        }
                        else if (Lines.Contains(token.Name))
                        {
                            Break(text, 1);
                            if (token.Name == "tr")
                            {
                                cellInRow = 0;
                            }
                        }
                        else if (token.Name == "td" || token.Name == "th")
                        {
                            if (cellInRow++ > 0)
                            {
                                TrimLineEnd(text);
                                text.Append('\t');
                            }
                        }
                        else if (token.Name == "a" && !token.SelfClosing)
                        {
                            links.Push(new KeyValuePair<string, int>(token.Attribute("href"), text.Length));
                        }
                        break;
                    case HtmlTokenKind.EndTag:
                        if (Hidden.Contains(token.Name))
                        {
                            hidden = Math.Max(0, hidden - 1);
                        }
                        else if (token.Name == "pre")
                        {
                            pre = Math.Max(0, pre - 1);
                            Break(text, 2);
                        }
                        else if (Paragraphs.Contains(token.Name))
                        {
                            if ((token.Name == "ul" || token.Name == "ol") && lists.Count > 0)
                            {
                                lists.Pop();
                            }
                            Break(text, 2);
                        }
                        else if (Lines.Contains(token.Name))
                        {
                            Break(text, 1);
                        }
                        else if (token.Name == "a" && links.Count > 0)
                        {
                            var link = links.Pop();
                            var label = text.ToString(link.Value, text.Length - link.Value).Trim();
                            var href = link.Key ?? string.Empty;
                            var target = href.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase) ? href.Substring(7) : href;
                            if (Regex.IsMatch(href, "^(https?|ftp|mailto):", RegexOptions.IgnoreCase)
                                && !string.Equals(label, target, StringComparison.OrdinalIgnoreCase))
                            {
                                text.Append(" <").Append(target).Append('>');
                            }
                        }
                        break;
                }
            }

            var lines = text.ToString().Split('\n').Select(l => l.TrimEnd(' ', '\t')).ToList();
            var output = Regex.Replace(string.Join("\r\n", lines), "(\r\n){3,}", "\r\n\r\n").Trim('\r', '\n');
            return output + "\r\n";
        }

        private static void TrimLineEnd(StringBuilder text)
        {
            while (text.Length > 0 && text[text.Length - 1] == ' ')
            {
                text.Length--;
            }
        }

        /// <summary>Ends the current line so that the next text starts after the given number of line breaks.</summary>
        private static void Break(StringBuilder text, int breaks)
        {
            TrimLineEnd(text);
            if (text.Length == 0)
            {
                return;
            }
            var have = 0;
            for (var i = text.Length - 1; i >= 0 && text[i] == '\n' && have < breaks; i--)
            {
                have++;
            }
            text.Append('\n', breaks - have);
        }
    }

    /// <summary>Copies text, writing it in the output encoding.</summary>
    public class TextToText : TextConverter
    {
        public Encoding InputEncoding { get; set; }

        internal override Encoding SourceEncoding => InputEncoding;

        internal override Encoding TargetEncoding => InputEncoding ?? Encoding.UTF8;

        internal override bool HtmlOutput => false;

        internal override string ConvertText(string source) => source;
    }

    /// <summary>
    /// Renders RTF as an HTML document through RtfPipe, in UTF-8. RTF that carries encapsulated HTML
    /// (\fromhtml1) gives back that HTML when EnableHtmlDeencapsulation is set; NormalizeHtml makes the
    /// result a whole document whose meta charset names the output encoding.
    /// </summary>
    public class RtfToHtml : TextConverter
    {
        public HeaderFooterFormat HeaderFooterFormat { get; set; }

        public bool EnableHtmlDeencapsulation { get; set; }

        public bool NormalizeHtml { get; set; }

        // RTF is 7-bit text that names its own code pages; Latin-1 keeps any raw 8-bit byte as it is.
        internal override Encoding SourceEncoding => Encoding.GetEncoding(28591);

        internal override Encoding TargetEncoding => Encoding.UTF8;

        internal override bool HtmlOutput => true;

        internal override string ConvertText(string source)
        {
            var encapsulated = source.IndexOf("\\fromhtml", StringComparison.Ordinal) >= 0;
            if (encapsulated && !EnableHtmlDeencapsulation)
            {
                source = Regex.Replace(source, "\\\\fromhtml\\d*", string.Empty);
            }
            var html = RtfPipe.Rtf.ToHtml(source);
            if (encapsulated && EnableHtmlDeencapsulation && !NormalizeHtml)
            {
                return html;
            }
            return HtmlDocument.Normalize(html, TargetEncoding);
        }
    }
}
