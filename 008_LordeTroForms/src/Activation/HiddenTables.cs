// Stand-in for the obfuscator's constant tables (ConstantTable, EnumValues) that LicensingForm and
// EvaluationControl read their designer values from. The tables are not in the project, so this
// holds no table: every read throws NotSupportedException naming the table and the offset, and
// those two views cannot open.
using System;

namespace Activation
{
    internal static class ConstantTable
    {
        public static int GetInt(int offset)
        {
            throw Missing("ConstantTable", offset);
        }

        public static float GetFloat(int offset)
        {
            throw Missing("ConstantTable", offset);
        }

        internal static NotSupportedException Missing(string table, int offset)
        {
            return new NotSupportedException(string.Format("The hidden table {0} is not in the project (offset {1}).", table, offset));
        }
    }

    internal static class EnumValues
    {
        public static string GetEnumValue(int offset)
        {
            throw ConstantTable.Missing("EnumValues", offset);
        }
    }
}
