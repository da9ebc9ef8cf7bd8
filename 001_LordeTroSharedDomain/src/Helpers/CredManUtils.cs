using System;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace LordeTro.Shared.Domain.Helpers
{
    /// <summary>
    /// Protects passwords for the current user (DPAPI through ProtectedData) and keeps stored
    /// credentials, each under its target name, in the user's registry with the password protected.
    /// </summary>
    public static class CredManUtils
    {
        public const string CredentialsKey = @"SOFTWARE\LordeTro\Credentials";

        private static readonly byte[] Entropy = Encoding.UTF8.GetBytes("LordeTro.Shared.Domain.CredManUtils");

        /// <summary>
        /// Encrypts a string for the current user; the result is base64 text.
        /// </summary>
        public static string EncryptString(string plainText)
        {
            if (string.IsNullOrEmpty(plainText)) return string.Empty;
            var protectedBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(plainText), Entropy, DataProtectionScope.CurrentUser);
            return Convert.ToBase64String(protectedBytes);
        }

        /// <summary>
        /// Decrypts the base64 text EncryptString made.
        /// </summary>
        public static string DecryptBytes(string encryptedText)
        {
            if (string.IsNullOrEmpty(encryptedText)) return string.Empty;
            var plainBytes = ProtectedData.Unprotect(Convert.FromBase64String(encryptedText), Entropy, DataProtectionScope.CurrentUser);
            return Encoding.UTF8.GetString(plainBytes);
        }

        public static void WriteCred(string target, string userName, string secret)
        {
            if (string.IsNullOrEmpty(target)) throw new ArgumentNullException("target");
            using (var key = Registry.CurrentUser.CreateSubKey(CredentialsKey + @"\" + target))
            {
                key.SetValue("UserName", userName ?? string.Empty);
                key.SetValue("Secret", EncryptString(secret));
            }
        }

        /// <summary>
        /// Returns the stored secret of the target, or null when none is stored.
        /// </summary>
        public static string ReadCred(string target)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(CredentialsKey + @"\" + target))
            {
                var secret = key == null ? null : key.GetValue("Secret") as string;
                return secret == null ? null : DecryptBytes(secret);
            }
        }

        public static void DeleteCred(string target)
        {
            using (var key = Registry.CurrentUser.OpenSubKey(CredentialsKey, true))
            {
                if (key != null) key.DeleteSubKeyTree(target, false);
            }
        }
    }
}
