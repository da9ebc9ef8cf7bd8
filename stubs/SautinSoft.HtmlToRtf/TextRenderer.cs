// Part of the stand-in for the SautinSoft HTML-to-RTF converter (SautinSoft.HtmlToRtf.dll).
// Internal: writes the HTML element tree as plain text: blocks and table rows on their own lines,
// list items with bullets or numbers, table cells separated by tabs.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SautinSoft
{
    internal sealed class TextRenderer
    {
        private static readonly HashSet<string> Hidden = new HashSet<string> { "head", "title", "script", "style", "meta", "link", "xml" };

        private static readonly HashSet<string> Blocks = new HashSet<string>
        {
            "p", "div", "h1", "h2", "h3", "h4", "h5", "h6", "blockquote", "pre", "address", "center", "dl", "dt", "dd",
            "form", "section", "article", "header", "footer", "table", "tr", "ul", "ol", "li", "hr", "caption"
        };

        private readonly StringBuilder _text = new StringBuilder();
        private int _preDepth;

        internal string Render(HtmlNode root)
        {
            Walk(root);
            var lines = _text.ToString().Split('\n').Select(l => l.TrimEnd(' ', '\t'));
            return Regex.Replace(string.Join("\r\n", lines), "(\r\n){3,}", "\r\n\r\n").Trim('\r', '\n') + "\r\n";
        }

        private void Walk(HtmlNode node)
        {
            if (node.IsText)
            {
                var text = _preDepth > 0 ? node.Text.Replace("\r\n", "\n") : Regex.Replace(node.Text, "[ \\t\\r\\n\\f]+", " ");
                text = text.Replace('\u00A0', ' ');
                if (_preDepth == 0 && (_text.Length == 0 || _text[_text.Length - 1] == '\n' || _text[_text.Length - 1] == ' ' || _text[_text.Length - 1] == '\t'))
                {
                    text = text.TrimStart(' ');
                }
                _text.Append(text);
                return;
            }
            if (Hidden.Contains(node.Name))
            {
                return;
            }
            if (node.Name == "br")
            {
                _text.Append('\n');
                return;
            }
            var block = Blocks.Contains(node.Name);
            if (block)
            {
                NewLine();
            }
            if (node.Name == "hr")
            {
                _text.Append("________________________________\n");
                return;
            }
            if (node.Name == "li")
            {
                var list = node.Parent;
                var number = list != null && list.Name == "ol"
                    ? list.Children.Where(c => !c.IsText && c.Name == "li").ToList().IndexOf(node) + 1
                    : 0;
                _text.Append(number > 0 ? number.ToString(CultureInfo.InvariantCulture) + ". " : "* ");
            }
            if ((node.Name == "td" || node.Name == "th") && node.Parent != null
                && node.Parent.Children.Where(c => !c.IsText).TakeWhile(c => c != node).Any(c => c.Name == "td" || c.Name == "th"))
            {
                _text.Append('\t');
            }
            if (node.Name == "pre")
            {
                _preDepth++;
            }
            foreach (var child in node.Children)
            {
                Walk(child);
            }
            if (node.Name == "pre")
            {
                _preDepth--;
            }
            if (block)
            {
                NewLine();
                if (node.Name == "p" || node.Name.Length == 2 && node.Name[0] == 'h' && char.IsDigit(node.Name[1]))
                {
                    _text.Append('\n');
                }
            }
        }

        private void NewLine()
        {
            while (_text.Length > 0 && _text[_text.Length - 1] == ' ')
            {
                _text.Length--;
            }
            if (_text.Length > 0 && _text[_text.Length - 1] != '\n')
            {
                _text.Append('\n');
            }
        }
    }
}
