using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using LordeTro.Signatures.Common.Models;
using DataSourceUserAttributesClass = LordeTro.Signatures.Common.Classes.DataSourceUserAttributes;
using PlaceHolderDictionaryValueClass = LordeTro.Signatures.Common.Models.PlaceHolderDictionaryValue;
using Logger = LordeTro.Shared.Infrastructure.Logger;

namespace LordeTro.Signatures.Common.Classes
{
    /// <summary>
    /// This class defines an indexed collection of key/value pairs representing the data source user attributes.
    /// It is a subclass of <see cref="Dictionary{TKey,TValue}"/> and implements the needed de-serialization methods.
    /// </summary>
    public class DataSourceUserAttributes : Dictionary<string, PlaceHolderDictionaryValue>, IXmlSerializable
    {
            /// This constant is used to escape the literal double quote
            /// character when we are reading and writing values to/from a file stream.
            private const string QUOTE = "\"";

            /// <summary>
            /// A quote inside a quoted value is written twice. For example, a"b becomes a""b.
            /// </summary>
            private const string ESCAPED_QUOTE = "\"\"";

            /// <summary>
            /// This implementation of a <see cref="Dictionary{TKey,TValue}"/> uses a
            /// case-insensitive string comparer to the type for the dictionary key.
            /// This has the limitation of preventing the de-serialization that occurs
            /// in the <see cref="ReadXml(XmlReader)"/> method.
            /// </summary>
            public DataSourceUserAttributes() : base(StringComparer.OrdinalIgnoreCase) {}

            /// <summary>
            /// This string array contains the characters that will be quoted when we get
            /// the tokens from the string passed and verify that it escapes correctly.
            /// </summary>
            private static readonly char[] CHARACTERS_THAT_MUST_BE_QUOTED = { ',', '"' };

            /// <summary>
            /// Get schema method -> not implemented.
            /// </summary>
            /// <returns>Null</returns>
            public XmlSchema GetSchema()
            {
                return null;
            }

            /// <summary>
            /// De-serialization of the file specific to the <see cref="DataSourceUserAttributes"/> object.
            /// </summary>
            /// <param name="xmlReader">The Xml document stream to fill this dictionary with.</param>
            public void ReadXml(XmlReader xmlReader)
            {
                try
                {

                    // clear the dictionary
                    Clear();
                    if (xmlReader.IsEmptyElement)
                    {
                        xmlReader.Read();
                        return;
                    }
                    // Reading stops at the end tag named after this class, so the enclosing
                    // element must be named DataSourceUserAttributes. Every non-end node inside it
                    // must carry PlaceHolder and Value attributes.
                    while (xmlReader.Read() && !(xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.LocalName == GetType().Name))
                    {
                        // process all the elements including the type for this dictionary
                        if (xmlReader.NodeType == XmlNodeType.Element)
                        {
                            var placeHolder = xmlReader["PlaceHolder"];
                            if (placeHolder == null)
                            {
                                // A missing attribute aborts the whole read. Because Clear ran
                                // first, the entries read so far are kept but incomplete.
                                throw new FormatException();
                            }

                            var tokenizedString = xmlReader["Value"];
                            if (tokenizedString == null)
                            {
                                throw new FormatException();
                            }

                            // These defaults apply when the Value string has fewer than twelve
                            // fields. At least the order and the value are required.
                            var order = 0;
                            var value = string.Empty;
                            var valueDirection = 1;
                            var prefix = string.Empty;
                            var prefixDirection = 1;
                            var separator = string.Empty;
                            var separatorDirection = 1;
                            var isReadOnly = false;
                            var defaultValue = string.Empty;
                            var type = 0;
                            var isMandatory = false;
                            var isPrimary = false;

                            //This regular expression will split the string by comma, if the comma is in a quoted string
                            //it will not split, so it gives you the tokenized string you're looking for (tokenizes it).
                            var tokens = Regex.Split(tokenizedString, ",(?=(?:[^\"]*\"[^\"]*\")*[^\"]*$)");
                            if (tokens.Length < 2)
                            {
                                throw new FormatException();
                            }

                            for (int i = 0; i < tokens.Length; i++)
                            {
                                tokens[i] = Unescape(tokens[i]);

                                switch (i)
                                {
                                    case 0:
                                        // Fields are positional and must match the order written
                                        // by WriteXml. A bad number or boolean throws
                                        // FormatException.
                                        order = int.Parse(tokens[i]);
                                        break;
                                    case 1:
                                        value = tokens[i];
                                        break;
                                    case 2:
                                        valueDirection = int.Parse(tokens[i]);
                                        break;
                                    case 3:
                                        isReadOnly = bool.Parse(tokens[i]);
                                        break;
                                    case 4:
                                        prefix = tokens[i];
                                        break;
                                    case 5:
                                        prefixDirection = int.Parse(tokens[i]);
                                        break;
                                    case 6:
                                        separator = tokens[i];
                                        break;
                                    case 7:
                                        separatorDirection = int.Parse(tokens[i]);
                                        break;
                                    case 8:
                                        defaultValue = tokens[i];
                                        break;
                                    case 9:
                                        // Fields 9 to 11 follow ", " in the written string.
                                        // int.Parse and bool.Parse accept the leading space.
                                        type = int.Parse(tokens[i]);
                                        break;
                                    case 10:
                                        isMandatory = bool.Parse(tokens[i]);
                                        break;
                                    case 11:
                                        isPrimary = bool.Parse(tokens[i]);
                                        break;
                                }
                            }

                            var placeHolderDictionaryValue = new PlaceHolderDictionaryValue(order, value, (TextDirection)valueDirection, isReadOnly, prefix, (TextDirection)prefixDirection, separator, (TextDirection)separatorDirection, defaultValue, (PlaceHolderType)type, isMandatory, isPrimary);                            
                            // The indexer replaces duplicates, so a repeated PlaceHolder keeps its
                            // last value. Keys are compared ignoring case.
                            this[placeHolder] = placeHolderDictionaryValue;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "ReadXml: ", LordeTro.Shared.Infrastructure.EventSeverity.Critical);
                    throw;
                }
            }

            /// <summary>
            /// Serialization of the file specific to the <see cref="DataSourceUserAttributes"/> object.
            /// </summary>
            /// <param name="xmlWriter">The Xml document stream to write this dictionary to.</param>
            public void WriteXml(XmlWriter xmlWriter)
            {
                try
                {
                    foreach (var key in Keys)
                    {
                        xmlWriter.WriteStartElement("UserAttribute");
                        xmlWriter.WriteAttributeString("PlaceHolder", key);

                        // The comma order here defines the format that ReadXml parses by position.
                        // Changing it requires changing both methods. The text fields go
                        // through Escape.
                        var valString = $"{this[key].PlaceHolderOrder}," +
                                        $"{Escape(this[key].PlaceHolderValue ?? string.Empty)}," +
                                        $"{(int) this[key].PlaceHolderValueTextDirection}," +
                                        $"{this[key].PlaceHolderIsReadOnly}," +
                                        $"{Escape(this[key].PlaceHolderPrefix ?? string.Empty)}," +
                                        $"{(int) this[key].PlaceHolderPrefixTextDirection}," +
                                        $"{Escape(this[key].PlaceHolderSeparator ?? string.Empty)}," +
                                        $"{(int) this[key].PlaceHolderSeparatorTextDirection}," +
                                        $"{Escape(this[key].PlaceHolderDefaultValue)}, " +
                                        $"{(int) this[key].PlaceHolderType}, " +
                                        $"{this[key].PlaceHolderIsMandatory}, " +
                                        $"{this[key].PlaceHolderIsPrimary}";

                         xmlWriter.WriteAttributeString("Value", valString);
                         xmlWriter.WriteEndElement();
                    }
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "WriteXml: ", LordeTro.Shared.Infrastructure.EventSeverity.Critical);
                    throw;
                }
            }

            /// <summary>
            /// This method escapes the string being passed to it if it contains the quote character
            /// and is required to be escaped in the <see cref="WriteXml(XmlWriter)"/> method.
            /// </summary>
            /// <param name="s">The string to be escaped.</param>
            /// <returns>The escaped string.</returns>
            internal static string Escape(string s)
            {
                // Quotes are doubled before wrapping, so that Unescape can strip the outer pair
                // and then collapse the inner pairs.
                if (s.Contains(QUOTE))
                    s = s.Replace(QUOTE, ESCAPED_QUOTE);

                // Only values containing a comma or a quote are wrapped. For example, a,b becomes "a,b",
                // while ab is left unchanged.
                if (s.IndexOfAny(CHARACTERS_THAT_MUST_BE_QUOTED) > -1)
                    s = QUOTE + s + QUOTE;

                return s;
            }

            /// <summary>
            /// This method unescapes the string being passed to it if it had to be escaped
            /// in the <see cref="Escape(string)"/> method.
            /// </summary>
            /// <param name="s">The string to be unescaped.</param>
            /// <returns>The unescaped string.</returns>
            internal static string Unescape(string s)
            {
                // Only a token both starting and ending with a quote is unwrapped. Anything else
                // is returned unchanged, including a single quote character on its own, which
                // passes this test with length 1.
                if (s.StartsWith(QUOTE) && s.EndsWith(QUOTE))
                {
                    s = s.Substring(1, s.Length - 2);

                    if (s.Contains(ESCAPED_QUOTE))
                        s = s.Replace(ESCAPED_QUOTE, QUOTE);
                }
                return s;
            }
        }
}
