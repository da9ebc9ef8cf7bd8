// Part of the stand-in for the Exchange text converters (Microsoft.Exchange.Data.TextConverters).
// Internal: splits HTML into text, tags and comments; the content of script and style elements is
// kept as one text token.
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Exchange.Data.TextConverters
{
    internal enum HtmlTokenKind
    {
        Text,
        StartTag,
        EndTag,
        Comment,
        Declaration
    }

    internal sealed class HtmlToken
    {
        internal HtmlTokenKind Kind;
        internal string Name = string.Empty;
        internal string Raw = string.Empty;
        internal bool SelfClosing;
        internal Dictionary<string, string> Attributes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal string Attribute(string name) => Attributes.TryGetValue(name, out var value) ? value : null;
    }

    internal static class HtmlTokenizer
    {
        internal static List<HtmlToken> Tokenize(string html)
        {
            var tokens = new List<HtmlToken>();
            var i = 0;
            var n = html.Length;
            while (i < n)
            {
                if (html[i] == '<' && i + 1 < n)
                {
                    if (string.CompareOrdinal(html, i, "<!--", 0, 4) == 0)
                    {
                        var end = html.IndexOf("-->", i + 4, StringComparison.Ordinal);
                        end = end < 0 ? n : end + 3;
                        tokens.Add(new HtmlToken { Kind = HtmlTokenKind.Comment, Raw = html.Substring(i, end - i) });
                        i = end;
                        continue;
                    }
                    if (html[i + 1] == '!' || html[i + 1] == '?')
                    {
                        var end = html.IndexOf('>', i);
                        end = end < 0 ? n : end + 1;
                        tokens.Add(new HtmlToken { Kind = HtmlTokenKind.Declaration, Raw = html.Substring(i, end - i) });
                        i = end;
                        continue;
                    }
                    if (char.IsLetter(html[i + 1]) || (html[i + 1] == '/' && i + 2 < n && char.IsLetter(html[i + 2])))
                    {
                        var tag = ReadTag(html, ref i);
                        tokens.Add(tag);
                        if (tag.Kind == HtmlTokenKind.StartTag && !tag.SelfClosing && (tag.Name == "script" || tag.Name == "style"))
                        {
                            var close = html.IndexOf("</" + tag.Name, i, StringComparison.OrdinalIgnoreCase);
                            close = close < 0 ? n : close;
                            tokens.Add(new HtmlToken { Kind = HtmlTokenKind.Text, Raw = html.Substring(i, close - i) });
                            i = close;
                        }
                        continue;
                    }
                }
                var next = html.IndexOf('<', i + 1);
                next = next < 0 ? n : next;
                tokens.Add(new HtmlToken { Kind = HtmlTokenKind.Text, Raw = html.Substring(i, next - i) });
                i = next;
            }
            return tokens;
        }

        private static HtmlToken ReadTag(string html, ref int i)
        {
            var start = i;
            var token = new HtmlToken { Kind = HtmlTokenKind.StartTag };
            i++;
            if (html[i] == '/')
            {
                token.Kind = HtmlTokenKind.EndTag;
                i++;
            }
            var name = new StringBuilder();
            while (i < html.Length && (char.IsLetterOrDigit(html[i]) || html[i] == ':' || html[i] == '-' || html[i] == '_'))
            {
                name.Append(char.ToLowerInvariant(html[i++]));
            }
            token.Name = name.ToString();
            while (i < html.Length && html[i] != '>')
            {
                if (char.IsWhiteSpace(html[i]))
                {
                    i++;
                    continue;
                }
                if (html[i] == '/')
                {
                    token.SelfClosing = true;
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
                    token.Attributes[attributeName.ToString()] = System.Net.WebUtility.HtmlDecode(value);
                }
                else
                {
                    i++;
                }
            }
            i = Math.Min(html.Length, i + 1);
            token.Raw = html.Substring(start, i - start);
            return token;
        }
    }
}
