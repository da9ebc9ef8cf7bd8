using System.Management.Automation;
using System.Security;

namespace LordeTro.Shared.Domain.PowerShell
{
    /// <summary>
    /// Small helpers for building PowerShell commands.
    /// </summary>
    public static class PsHelpers
    {
        /// <summary>
        /// Builds a credential from a plain-text password, as the connect cmdlets take it.
        /// </summary>
        public static PSCredential GetPsCredential(string userName, string password)
        {
            var securePassword = new SecureString();
            foreach (char c in password ?? string.Empty) securePassword.AppendChar(c);
            securePassword.MakeReadOnly();
            return new PSCredential(userName, securePassword);
        }

        /// <summary>
        /// Escapes a value for use inside a single-quoted PowerShell string: every single quote,
        /// including the typographic ones PowerShell also accepts as quotes, is doubled.
        /// </summary>
        public static string PowerShellEscape(string value)
        {
            if (string.IsNullOrEmpty(value)) return string.Empty;
            return value.Replace("'", "''").Replace("\u2018", "\u2018\u2018").Replace("\u2019", "\u2019\u2019")
                .Replace("\u201A", "\u201A\u201A").Replace("\u201B", "\u201B\u201B");
        }
    }
}
