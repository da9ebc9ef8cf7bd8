// Stand-in for the obfuscator's embedded constant tables (EmbeddedBinaryReader, EmbeddedStringReader)
// that SecurityPermissionsForm, CampaignEditorForm, RecipientEditorForm and RulePermissionForm read
// every literal from. The tables are not in the project, so this holds no table: every read throws
// NotSupportedException naming the table and the offset, and those forms cannot open.
using System;

namespace App
{
    internal static class EmbeddedBinaryReader
    {
        public static int ReadInt32(int offset)
        {
            throw Missing("EmbeddedBinaryReader", offset);
        }

        public static float ReadSingle(int offset)
        {
            throw Missing("EmbeddedBinaryReader", offset);
        }

        internal static NotSupportedException Missing(string table, int offset)
        {
            return new NotSupportedException(string.Format("The hidden table {0} is not in the project (offset {1}).", table, offset));
        }
    }

    internal static class EmbeddedStringReader
    {
        public static string ReadInternedString(int offset)
        {
            throw EmbeddedBinaryReader.Missing("EmbeddedStringReader", offset);
        }
    }
}

namespace App
{
    /// <summary>
    /// Where a file in the build opens a form or view that is out of it (ConfigurationPointForm,
    /// ClientInfoForm, RulesSelectionFormView and its control: their code reads hidden tables and
    /// calls obfuscator proxy classes that are not in the project), the job stops here.
    /// </summary>
    internal static class HiddenTableForms
    {
        internal static System.Windows.Forms.Form Create(string name)
        {
            throw Missing(name);
        }

        internal static Type ViewType(string name)
        {
            throw Missing(name);
        }

        private static NotSupportedException Missing(string name)
        {
            return new NotSupportedException(string.Format("{0} is not in the build: it reads hidden tables and calls obfuscator proxy classes that are not in the project.", name));
        }
    }
}
