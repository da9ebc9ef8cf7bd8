/*
 * Finds HTML tags by ordinal text search rather than by parsing, and returns indexes into the
 * source string.
 */
using System;

namespace LordeTro.XtraBanner.Common
{
    public static class CommonFunctions
    {
        /// <summary>
        /// Returns -1 when "&lt;tag" is absent, and the length of source when no '&gt;' follows it.
        /// Otherwise it returns the index just past that '&gt;'; for example, "a&lt;p x&gt;b" with
        /// tag "p" gives 1 + 4 + 1 = 6.
        /// </summary>
        public static int FindHtmlTagEnd(string source, string tag)
        {
            var startPos = source.IndexOf("<" + tag, StringComparison.Ordinal);
            if (startPos != -1)
            {
                var end = source.Substring(startPos).IndexOf(">", StringComparison.Ordinal);
                startPos = end == -1 ? source.Length : startPos + end + 1;
            }
            return startPos;
        }

        public static int FindHtmlTagStart(this string source, string tag, string className = null)
        {
            var pos = -1;
            if (className != null)
            {
                // Tries class=name unquoted first, then double-quoted; single quotes, or other
                // attributes placed before class, are not matched.
                pos = source.IndexOf(string.Format("<{0} class={1}", tag, className), StringComparison.Ordinal);
                if (pos == -1)
                    pos = source.IndexOf(string.Format("<{0} class=\"{1}\"", tag, className), StringComparison.Ordinal);
            }
            else
                pos = source.IndexOf("<" + tag, StringComparison.Ordinal);
            return pos;
        }
    }
}
