// Stand-in for the directory-users console's selection data, part of mmc.exe's stand-in: the
// objects named with --object, and their DSOBJECTNAMES clipboard format (dsclient.h) that
// PropertySheetExtensions read.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mmc
{
    internal sealed class DirectoryObject
    {
        /// <summary>CLSID_MicrosoftDS, the namespace the directory-users console names its objects in.</summary>
        private static readonly Guid MicrosoftDsNamespace = new Guid("FE1290F0-CFBD-11CF-A330-00AA00C16E65");

        /// <summary>DSOBJECT_ISCONTAINER.</summary>
        private const int IsContainer = 0x1;

        public DirectoryObject(string path, string objectClass)
        {
            Path = path;
            ObjectClass = objectClass;
        }

        /// <summary>The ADsPath, e.g. LDAP://CN=Jane Doe,CN=Users,DC=example,DC=com.</summary>
        public string Path { get; private set; }

        /// <summary>The LDAP objectClass, e.g. user, group, contact.</summary>
        public string ObjectClass { get; set; }

        /// <summary>The value of the first RDN, as the console lists the object.</summary>
        public string Name
        {
            get
            {
                string dn = Path.StartsWith("LDAP://", StringComparison.OrdinalIgnoreCase) ? Path.Substring(7) : Path;
                int slash = dn.IndexOf('/');
                if (slash >= 0) dn = dn.Substring(slash + 1);
                int equals = dn.IndexOf('=');
                int comma = dn.IndexOf(',');
                if (equals < 0) return dn;
                return comma > equals ? dn.Substring(equals + 1, comma - equals - 1) : dn.Substring(equals + 1);
            }
        }

        /// <summary>
        /// DSOBJECTNAMES: the namespace CLSID, the object count at offset 16, then one DSOBJECT of 16
        /// bytes (flags, provider flags, offset of the path, offset of the class) per object from
        /// offset 20, then the strings, UTF-16 with a terminating zero, at those offsets.
        /// </summary>
        public static byte[] DsObjectNames(IList<DirectoryObject> objects)
        {
            var strings = new MemoryStream();
            int stringsStart = 20 + (objects.Count * 16);
            var entries = new List<int[]>();
            foreach (var o in objects)
            {
                int nameOffset = stringsStart + (int)strings.Length;
                WriteString(strings, o.Path);
                int classOffset = stringsStart + (int)strings.Length;
                WriteString(strings, o.ObjectClass);
                int flags = IsContainerClass(o.ObjectClass) ? IsContainer : 0;
                entries.Add(new[] { flags, 0, nameOffset, classOffset });
            }

            var data = new MemoryStream();
            var writer = new BinaryWriter(data);
            writer.Write(MicrosoftDsNamespace.ToByteArray());
            writer.Write(objects.Count);
            foreach (var entry in entries)
            {
                foreach (int value in entry) writer.Write(value);
            }
            strings.WriteTo(data);
            return data.ToArray();
        }

        private static void WriteString(Stream stream, string value)
        {
            byte[] bytes = Encoding.Unicode.GetBytes(value + "\0");
            stream.Write(bytes, 0, bytes.Length);
        }

        private static bool IsContainerClass(string objectClass)
        {
            switch (objectClass)
            {
                case "container":
                case "organizationalUnit":
                case "domainDNS":
                case "builtinDomain":
                    return true;
                default:
                    return false;
            }
        }
    }
}
