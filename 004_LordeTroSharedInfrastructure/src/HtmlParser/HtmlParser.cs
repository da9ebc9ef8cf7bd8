using System;
using System.Collections.Generic;

namespace LordeTro.Shared.Infrastructure.HtmlParser
{
    /// <summary>
    /// One tag found by HtmlParser: its name, its attributes (names in any case) and the tag's
    /// text exactly as it stands in the document.
    /// </summary>
    public class HtmlTag
    {
        public HtmlTag()
        {
            Attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        }

        public string Name { get; set; }

        public Dictionary<string, string> Attributes { get; private set; }

        public string StringValue { get; set; }
    }

    /// <summary>
    /// Walks an HTML text from start to end and hands back the next tag of a given name.
    /// </summary>
    public class HtmlParser
    {
        private string _html;
        private int _pos;

        public HtmlParser(string html)
        {
            Reset(html);
        }

        public void Reset(string html)
        {
            _html = html ?? string.Empty;
            _pos = 0;
        }

        /// <summary>
        /// Moves to the next tag named <paramref name="name"/> (any case) and reads it. Returns false
        /// at the end of the text. Comments are passed over whole when skipComments is set, else the
        /// tags inside them are found too.
        /// </summary>
        public bool ParseNext(string name, out HtmlTag tag, bool skipComments = true)
        {
            tag = null;
            while (_pos < _html.Length)
            {
                var start = _html.IndexOf('<', _pos);
                if (start < 0)
                    break;

                if (string.CompareOrdinal(_html, start, "<!--", 0, 4) == 0)
                {
                    var endComment = _html.IndexOf("-->", start + 4, StringComparison.Ordinal);
                    _pos = skipComments ? (endComment < 0 ? _html.Length : endComment + 3) : start + 4;
                    continue;
                }

                _pos = start + 1;
                var nameEnd = _pos;
                while (nameEnd < _html.Length && (char.IsLetterOrDigit(_html[nameEnd]) || _html[nameEnd] == ':' || _html[nameEnd] == '-'))
                    nameEnd++;

                var tagName = _html.Substring(_pos, nameEnd - _pos);
                if (!string.Equals(tagName, name, StringComparison.OrdinalIgnoreCase))
                    continue;

                tag = new HtmlTag { Name = tagName };
                _pos = ParseAttributes(nameEnd, tag);
                tag.StringValue = _html.Substring(start, _pos - start);
                return true;
            }

            _pos = _html.Length;
            return false;
        }

        private int ParseAttributes(int pos, HtmlTag tag)
        {
            while (pos < _html.Length)
            {
                while (pos < _html.Length && (char.IsWhiteSpace(_html[pos]) || _html[pos] == '/'))
                    pos++;
                if (pos >= _html.Length)
                    break;
                if (_html[pos] == '>')
                    return pos + 1;

                var nameStart = pos;
                while (pos < _html.Length && !char.IsWhiteSpace(_html[pos]) && _html[pos] != '=' && _html[pos] != '>' && _html[pos] != '/')
                    pos++;
                var attributeName = _html.Substring(nameStart, pos - nameStart);

                while (pos < _html.Length && char.IsWhiteSpace(_html[pos]))
                    pos++;

                var value = string.Empty;
                if (pos < _html.Length && _html[pos] == '=')
                {
                    pos++;
                    while (pos < _html.Length && char.IsWhiteSpace(_html[pos]))
                        pos++;
                    if (pos < _html.Length && (_html[pos] == '"' || _html[pos] == '\''))
                    {
                        var quote = _html[pos];
                        var valueEnd = _html.IndexOf(quote, pos + 1);
                        if (valueEnd < 0)
                            valueEnd = _html.Length;
                        value = _html.Substring(pos + 1, valueEnd - pos - 1);
                        pos = Math.Min(valueEnd + 1, _html.Length);
                    }
                    else
                    {
                        var valueStart = pos;
                        while (pos < _html.Length && !char.IsWhiteSpace(_html[pos]) && _html[pos] != '>')
                            pos++;
                        value = _html.Substring(valueStart, pos - valueStart);
                    }
                }

                if (attributeName.Length > 0 && !tag.Attributes.ContainsKey(attributeName))
                    tag.Attributes.Add(attributeName, value);
            }

            return _html.Length;
        }
    }
}
