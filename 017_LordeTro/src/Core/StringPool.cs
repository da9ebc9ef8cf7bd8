/*
 * Loads a manifest resource from the running assembly once, in the static constructor, into a
 * shared byte array, and GetString reads length-prefixed UTF-16 strings from it by offset,
 * interning each result.
 */
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace Core
{
    /// <summary>
    /// Reads strings from the embedded string table.
    /// </summary>
    internal class StringPool
    {
        internal static readonly byte[] ResourceBytes;

        static StringPool()
        {
            if (ResourceBytes == null)
            {
                string resourceName = "VUJUZWNoLlVuaWZpZWRTaWduYXR1cmUuU2VydmljZSQ=";
                byte[] nameBytes = Convert.FromBase64String(resourceName);
                resourceName = Encoding.UTF8.GetString(nameBytes, 0, nameBytes.Length);
                // The resource name is Base64-decoded to UTF-8 text before the lookup.
                Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
                ResourceBytes = ResourceDecompressor.Decompress(97L, stream);
            }
        }

        /// <summary>
        /// Returns the string stored at the given offset.
        /// </summary>
        /// <param name="offset">The offset in the string table.</param>
        /// <returns></returns>
        internal static string GetString(int offset)
        {
            int length;
            // A clear top bit means a one-byte length of 0 to 127; for example 0x05 gives 5 and
            // text starts at offset+1.
            if ((ResourceBytes[offset] & 0x80) == 0)
            {
                length = ResourceBytes[offset];
                offset++;
            }
            else if ((ResourceBytes[offset] & 0x40) == 0)
            {
                // Top bits 10 give a 14-bit length over two bytes: 0x81 0x02 gives 0x0102 = 258.
                length = (ResourceBytes[offset] & 0x7F) << 8;
                length |= ResourceBytes[offset + 1];
                offset += 2;
            }
            else
            {
                // Top bits 11 give a 30-bit length over four bytes.
                length = (ResourceBytes[offset] & 0x3F) << 24;
                length |= ResourceBytes[offset + 1] << 16;
                length |= ResourceBytes[offset + 2] << 8;
                length |= ResourceBytes[offset + 3];
                offset += 4;
            }

            if (length < 1)
            {
                return string.Empty;
            }

            // Length counts bytes, so two bytes make one UTF-16 character.
            string value = Encoding.Unicode.GetString(ResourceBytes, offset, length);
            return string.Intern(value);
        }
    }
}
