// Part of the stand-in for the SautinSoft HTML-to-RTF converter (SautinSoft.HtmlToRtf.dll).
// Internal: reads HTML into an element tree, closing the elements HTML leaves open (p, li, td,
// tr, ...) the way browsers do.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace SautinSoft
{
    internal sealed class HtmlNode
    {
        internal string Name;
        internal string Text;
        internal HtmlNode Parent;
        internal readonly List<HtmlNode> Children = new List<HtmlNode>();
        internal readonly Dictionary<string, string> Attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal bool IsText => Name == null;

        internal string Attribute(string name) => Attributes.TryGetValue(name, out var value) ? value : null;

        /// <summary>The value of one property of the style attribute, or null.</summary>
        internal string Style(string property)
        {
            var style = Attribute("style");
            if (string.IsNullOrEmpty(style))
            {
                return null;
            }
            foreach (var declaration in style.Split(';'))
            {
                var colon = declaration.IndexOf(':');
                if (colon > 0 && declaration.Substring(0, colon).Trim().Equals(property, StringComparison.OrdinalIgnoreCase))
                {
                    return declaration.Substring(colon + 1).Replace("!important", string.Empty).Trim();
                }
            }
            return null;
        }
    }

    internal static class HtmlDom
    {
        private static readonly HashSet<string> Void = new HashSet<string>
        {
            "br", "img", "hr", "meta", "link", "input", "col", "area", "base", "wbr", "param", "source", "embed"
        };

        private static readonly HashSet<string> Blocks = new HashSet<string>
        {
            "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "ul", "ol", "table", "blockquote", "pre", "hr",
            "address", "center", "dl", "form", "section", "article", "header", "footer"
        };

        internal static HtmlNode Parse(string html)
        {
            var root = new HtmlNode { Name = "#root" };
            var current = root;
            var i = 0;
            while (i < html.Length)
            {
                if (html[i] == '<' && i + 1 < html.Length)
                {
                    if (string.CompareOrdinal(html, i, "<!--", 0, 4) == 0)
                    {
                        var end = html.IndexOf("-->", i + 4, StringComparison.Ordinal);
                        i = end < 0 ? html.Length : end + 3;
                        continue;
                    }
                    if (html[i + 1] == '!' || html[i + 1] == '?')
                    {
                        var end = html.IndexOf('>', i);
                        i = end < 0 ? html.Length : end + 1;
                        continue;
                    }
                    var closing = html[i + 1] == '/';
                    var first = i + (closing ? 2 : 1);
                    if (first < html.Length && char.IsLetter(html[first]))
                    {
                        var node = ReadTag(html, ref i, out var selfClosing);
                        if (closing)
                        {
                            current = Close(current, node.Name);
                            continue;
                        }
                        current = ImpliedClose(current, node.Name);
                        node.Parent = current;
                        current.Children.Add(node);
                        if (node.Name == "script" || node.Name == "style")
                        {
                            var end = html.IndexOf("</" + node.Name, i, StringComparison.OrdinalIgnoreCase);
                            end = end < 0 ? html.Length : end;
                            i = end;
                            continue;
                        }
                        if (!selfClosing && !Void.Contains(node.Name))
                        {
                            current = node;
                        }
                        continue;
                    }
                }
                var next = html.IndexOf('<', i + 1);
                next = next < 0 ? html.Length : next;
                current.Children.Add(new HtmlNode { Text = WebUtility.HtmlDecode(html.Substring(i, next - i)), Parent = current });
                i = next;
            }
            return root;
        }

        private static HtmlNode Close(HtmlNode current, string name)
        {
            for (var node = current; node != null && node.Name != "#root"; node = node.Parent)
            {
                if (node.Name == name)
                {
                    return node.Parent;
                }
                // An end tag does not reach out of the table cell or table it is in.
                if ((node.Name == "td" || node.Name == "th" || node.Name == "table") && name != "tr" && name != "tbody"
                    && name != "thead" && name != "tfoot" && name != "table")
                {
                    return current;
                }
            }
            return current;
        }

        private static HtmlNode ImpliedClose(HtmlNode current, string name)
        {
            string[] closes;
            string[] boundaries;
            if (name == "li")
            {
                closes = new[] { "li" };
                boundaries = new[] { "ul", "ol" };
            }
            else if (name == "td" || name == "th")
            {
                closes = new[] { "td", "th" };
                boundaries = new[] { "tr", "table" };
            }
            else if (name == "tr")
            {
                closes = new[] { "tr", "td", "th" };
                boundaries = new[] { "table", "tbody", "thead", "tfoot" };
            }
            else if (name == "tbody" || name == "thead" || name == "tfoot")
            {
                closes = new[] { "tbody", "thead", "tfoot", "tr", "td", "th" };
                boundaries = new[] { "table" };
            }
            else if (Blocks.Contains(name))
            {
                closes = new[] { "p" };
                boundaries = new[] { "td", "th", "li", "div", "blockquote", "table" };
            }
            else
            {
                return current;
            }
            for (var node = current; node != null && node.Name != "#root"; node = node.Parent)
            {
                if (boundaries.Contains(node.Name))
                {
                    break;
                }
                if (closes.Contains(node.Name))
                {
                    current = node.Parent;
                }
            }
            return current;
        }

        private static HtmlNode ReadTag(string html, ref int i, out bool selfClosing)
        {
            selfClosing = false;
            var node = new HtmlNode();
            i++;
            if (html[i] == '/')
            {
                i++;
            }
            var name = new StringBuilder();
            while (i < html.Length && (char.IsLetterOrDigit(html[i]) || html[i] == ':' || html[i] == '-' || html[i] == '_'))
            {
                name.Append(char.ToLowerInvariant(html[i++]));
            }
            node.Name = name.ToString();
            while (i < html.Length && html[i] != '>')
            {
                if (char.IsWhiteSpace(html[i]))
                {
                    i++;
                    continue;
                }
                if (html[i] == '/')
                {
                    selfClosing = true;
                    i++;
                    continue;
                }
                var attributeName = new StringBuilder();
                while (i < html.Length && !char.IsWhiteSpace(html[i]) && html[i] != '=' && html[i] != '>' && html[i] != '/')
                {
                    attributeName.Append(html[i++]);
                }
                while (i < html.Length && char.IsWhiteSpace(html[i]))
                {
                    i++;
                }
                var value = string.Empty;
                if (i < html.Length && html[i] == '=')
                {
                    i++;
                    while (i < html.Length && char.IsWhiteSpace(html[i]))
                    {
                        i++;
                    }
                    if (i < html.Length && (html[i] == '"' || html[i] == '\''))
                    {
                        var quote = html[i++];
                        var close = html.IndexOf(quote, i);
                        close = close < 0 ? html.Length : close;
                        value = html.Substring(i, close - i);
                        i = Math.Min(html.Length, close + 1);
                    }
                    else
                    {
                        var begin = i;
                        while (i < html.Length && !char.IsWhiteSpace(html[i]) && html[i] != '>')
                        {
                            i++;
                        }
                        value = html.Substring(begin, i - begin);
                    }
                }
                if (attributeName.Length > 0)
                {
                    node.Attributes[attributeName.ToString()] = WebUtility.HtmlDecode(value);
                }
                else if (i < html.Length && html[i] != '>')
                {
                    i++;
                }
            }
            i = Math.Min(html.Length, i + 1);
            return node;
        }
    }
}
