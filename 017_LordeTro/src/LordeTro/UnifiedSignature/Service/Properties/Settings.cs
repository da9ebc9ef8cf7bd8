using System.IO;
using System.Xml.Serialization;
using LordeTro.Signatures.Common.Classes;

namespace LordeTro.UnifiedSignature.Service.Properties
{
    /// <summary>
    /// The placeholder dictionaries of the settings, kept as the XML text of a
    /// DataSourceUserAttributes (its XmlSerializer form) in the ...Xml settings: Mono saves Xml-typed
    /// user settings indented and reads them back with the whitespace, which
    /// DataSourceUserAttributes.ReadXml does not skip, while a text setting comes back as written.
    /// An empty text is no dictionary.
    /// </summary>
    internal sealed partial class Settings
    {
        private static readonly XmlSerializer DictionarySerializer = new XmlSerializer(typeof(DataSourceUserAttributes));

        public DataSourceUserAttributes DatabaseDefaultDictionary
        {
            get { return FromXml(DatabaseDefaultDictionaryXml); }
            set { DatabaseDefaultDictionaryXml = ToXml(value); }
        }

        public DataSourceUserAttributes ActiveDirectoryDefaultDictionary
        {
            get { return FromXml(ActiveDirectoryDefaultDictionaryXml); }
            set { ActiveDirectoryDefaultDictionaryXml = ToXml(value); }
        }

        public DataSourceUserAttributes MicrosoftOnlineDefaultDictionary
        {
            get { return FromXml(MicrosoftOnlineDefaultDictionaryXml); }
            set { MicrosoftOnlineDefaultDictionaryXml = ToXml(value); }
        }

        public DataSourceUserAttributes CustomDictionaryDefaultDictionary
        {
            get { return FromXml(CustomDictionaryDefaultDictionaryXml); }
            set { CustomDictionaryDefaultDictionaryXml = ToXml(value); }
        }

        private static DataSourceUserAttributes FromXml(string xml)
        {
            return string.IsNullOrWhiteSpace(xml) ? null : (DataSourceUserAttributes)DictionarySerializer.Deserialize(new StringReader(xml));
        }

        private static string ToXml(DataSourceUserAttributes dictionary)
        {
            if (dictionary == null)
            {
                return string.Empty;
            }
            using (var text = new StringWriter())
            {
                DictionarySerializer.Serialize(text, dictionary);
                return text.ToString();
            }
        }
    }
}
