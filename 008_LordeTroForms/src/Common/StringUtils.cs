using System.Linq;

namespace LordeTro.Shared.Common
{
    /// <summary>
    /// Text helpers the licensing controls use.
    /// </summary>
    internal static class StringUtils
    {
        /// <summary>
        /// Removes every white-space character (spaces, tabs and line breaks of a pasted key);
        /// null gives an empty string.
        /// </summary>
        public static string CleanWhiteSpace(string text)
        {
            return text == null ? string.Empty : new string(text.Where(c => !char.IsWhiteSpace(c)).ToArray());
        }
    }
}
