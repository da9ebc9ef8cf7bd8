using System.IO;
using System.Runtime.Serialization;
using System.Xml;

namespace LordeTro.UnifiedSignature.Common.Extensions
{
    /// <summary>
    /// Helpers the models use on strings and on themselves.
    /// </summary>
    public static class CommonExtensions
    {
        /// <summary>True for null, empty and whitespace-only text.</summary>
        public static bool IsNullOrWhiteSpace(this string value)
        {
            return string.IsNullOrWhiteSpace(value);
        }

        /// <summary>The object as its data contract XML; empty for null.</summary>
        public static string Serialize(this object value)
        {
            if (value == null)
                return string.Empty;
            var serializer = new DataContractSerializer(value.GetType());
            using (var text = new StringWriter())
            {
                using (var xml = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
                {
                    serializer.WriteObject(xml, value);
                }
                return text.ToString();
            }
        }
    }
}
