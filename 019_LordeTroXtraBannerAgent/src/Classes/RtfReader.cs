using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace LordeTro.XtraBanner.Agent.Classes
{
    /// <summary>
    /// Splits an RTF document into its control words (RtfControlWord, the name without the
    /// backslash and numeric parameter) and text runs (RtfText); group braces are not kept.
    /// Also unwraps the OLE 1.0 embedded object that follows \objdata.
    /// </summary>
    public class RtfReader
    {
        private readonly TextReader _reader;

        public RtfReader(TextReader reader)
        {
            if (reader == null)
                throw new ArgumentNullException("reader");
            _reader = reader;
        }

        public IEnumerable<RtfObject> Read()
        {
            var result = new List<RtfObject>();
            var text = new StringBuilder();
            int c;
            while ((c = _reader.Read()) != -1)
            {
                if (c == '{' || c == '}' || c == '\\')
                {
                    if (text.ToString().Trim().Length > 0)
                        result.Add(new RtfText(text.ToString()));
                    text.Clear();
                }
                if (c == '{' || c == '}' || c == '\r' || c == '\n')
                    continue;
                if (c != '\\')
                {
                    text.Append((char)c);
                    continue;
                }

                c = _reader.Read();
                if (c == -1)
                    break;
                if (!char.IsLetter((char)c))
                {
                    // Control symbols: escaped characters stay text, others (\*, \~, \') are words.
                    if (c == '\\' || c == '{' || c == '}')
                        text.Append((char)c);
                    else
                        result.Add(new RtfControlWord(((char)c).ToString()));
                    continue;
                }
                var name = new StringBuilder().Append((char)c);
                while (_reader.Peek() != -1 && char.IsLetter((char)_reader.Peek()))
                    name.Append((char)_reader.Read());
                if (_reader.Peek() == '-')
                    _reader.Read();
                while (_reader.Peek() != -1 && char.IsDigit((char)_reader.Peek()))
                    _reader.Read();
                if (_reader.Peek() == ' ')
                    _reader.Read();
                result.Add(new RtfControlWord(name.ToString()));
            }
            if (text.ToString().Trim().Length > 0)
                result.Add(new RtfText(text.ToString()));
            return result;
        }

        /// <summary>
        /// Advances to the next control word of the given name; false when there is none.
        /// </summary>
        public static bool MoveToNextControlWord(IEnumerator<RtfObject> enumerator, string word)
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is RtfControlWord && enumerator.Current.Text == word)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Advances to the next text run and returns it; null when there is none.
        /// </summary>
        public static string GetNextText(IEnumerator<RtfObject> enumerator)
        {
            while (enumerator.MoveNext())
            {
                if (enumerator.Current is RtfText)
                    return enumerator.Current.Text;
            }
            return null;
        }

        /// <summary>
        /// The next text run read as hexadecimal digits (whitespace ignored).
        /// </summary>
        public static byte[] GetNextTextAsByteArray(IEnumerator<RtfObject> enumerator)
        {
            var hex = new StringBuilder();
            foreach (var ch in GetNextText(enumerator) ?? string.Empty)
            {
                if (Uri.IsHexDigit(ch))
                    hex.Append(ch);
            }
            var bytes = new byte[hex.Length / 2];
            for (var i = 0; i < bytes.Length; i++)
                bytes[i] = byte.Parse(hex.ToString(i * 2, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            return bytes;
        }

        /// <summary>
        /// Copies the native data of an OLE 1.0 embedded object (version, format id, class, topic
        /// and item names, native data size, native data) to the output stream.
        /// </summary>
        public static void ExtractObjectData(Stream inputStream, Stream outputStream)
        {
            var reader = new BinaryReader(inputStream);
            reader.ReadUInt32(); // OLE version
            if (reader.ReadUInt32() != 2) // format id: 2 = embedded object
                throw new NotSupportedException();
            for (var i = 0; i < 3; i++) // class name, topic name, item name
                reader.ReadBytes((int)reader.ReadUInt32());
            var size = reader.ReadInt32();
            var data = reader.ReadBytes(size);
            if (data.Length != size)
                throw new EndOfStreamException();
            outputStream.Write(data, 0, data.Length);
        }
    }
}
