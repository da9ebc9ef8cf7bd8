// Stand-in for the hidden tables that the exception messages and the client constants of this
// assembly are read from (Interop.StringBlobReader / Interop.BinaryBlobReader). The tables are not
// part of the project, so this stand-in holds no table and decodes nothing: every read throws
// NotSupportedException naming the table and the offset.
using System;

namespace Interop
{
    internal static class StringBlobReader
    {
        internal static string ReadString(int offset)
        {
            throw new NotSupportedException(string.Format("Interop.StringBlobReader: the string table is not available here (offset {0}).", offset));
        }
    }

    internal static class BinaryBlobReader
    {
        internal static int ReadInt32(int offset)
        {
            throw new NotSupportedException(string.Format("Interop.BinaryBlobReader: the binary table is not available here (offset {0}).", offset));
        }
    }
}
