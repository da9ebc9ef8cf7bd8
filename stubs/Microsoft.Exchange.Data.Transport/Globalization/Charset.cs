// Stand-in for Microsoft.Exchange.Data.Globalization.Charset of the Exchange transport service:
// maps a MIME charset name to a .NET encoding (through MimeKit's charset table).
using System;
using System.Collections.Generic;
using System.Text;

namespace Microsoft.Exchange.Data.Globalization
{
    public class Charset
    {
        // Spellings mail software writes that the runtime's encoding table lacks.
        private static readonly Dictionary<string, string> Aliases = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "utf8", "utf-8" },
            { "ascii", "us-ascii" },
            { "latin1", "iso-8859-1" },
            { "cp1252", "windows-1252" }
        };

        private Charset()
        {
        }

        public static bool TryGetEncoding(string name, out Encoding encoding)
        {
            encoding = null;
            if (string.IsNullOrWhiteSpace(name))
            {
                return false;
            }
            try
            {
                name = name.Trim().Trim('"');
                encoding = Encoding.GetEncoding(Aliases.TryGetValue(name, out var alias) ? alias : name);
                return encoding != null;
            }
            catch (Exception)
            {
                encoding = null;
                return false;
            }
        }
    }
}
