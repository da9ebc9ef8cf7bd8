// Stand-in for the missing table reader ResourceDecompressor that Core.StringPool loads its string
// table with. The compressed table (an embedded resource of the original assembly) is not part of the
// project, so this stand-in holds no table and decodes nothing: it throws NotSupportedException naming
// the table and the offset it was asked for. StringPool's type initializer therefore fails, and every
// StringPool.GetString call throws (TypeInitializationException around this exception).
using System;
using System.IO;

namespace Core
{
    internal static class ResourceDecompressor
    {
        internal static byte[] Decompress(long offset, Stream stream)
        {
            throw new NotSupportedException(string.Format("ResourceDecompressor: the compressed string table of Core.StringPool is not part of the project (offset {0}).", offset));
        }
    }
}
