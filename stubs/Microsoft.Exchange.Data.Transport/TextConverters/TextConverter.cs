// Stand-in for the text converters of the Exchange transport service
// (Microsoft.Exchange.Data.TextConverters in Microsoft.Exchange.Data.Transport.dll): the common
// base that reads the source in its encoding and writes the result in the target encoding.
// Characters the target encoding lacks become numeric character references in HTML output.
using System;
using System.IO;
using System.Text;

namespace Microsoft.Exchange.Data.TextConverters
{
    public enum HeaderFooterFormat
    {
        Text,
        Html
    }

    public abstract class TextConverter
    {
        internal TextConverter()
        {
        }

        /// <summary>Converts the source bytes and writes the result; the destination stays open.</summary>
        public virtual void Convert(Stream sourceStream, Stream destinationStream)
        {
            if (sourceStream == null)
            {
                throw new ArgumentNullException(nameof(sourceStream));
            }
            string source;
            using (var reader = new StreamReader(sourceStream, SourceEncoding ?? Encoding.UTF8, true, 4096, true))
            {
                source = reader.ReadToEnd();
            }
            Write(ConvertText(source), destinationStream);
        }

        /// <summary>Converts the source text and writes the result; the destination stays open.</summary>
        public void Convert(TextReader sourceReader, Stream destinationStream)
        {
            if (sourceReader == null)
            {
                throw new ArgumentNullException(nameof(sourceReader));
            }
            Write(ConvertText(sourceReader.ReadToEnd()), destinationStream);
        }

        internal abstract Encoding SourceEncoding { get; }

        internal abstract Encoding TargetEncoding { get; }

        internal abstract bool HtmlOutput { get; }

        internal abstract string ConvertText(string source);

        internal void Write(string output, Stream destinationStream)
        {
            if (destinationStream == null)
            {
                throw new ArgumentNullException(nameof(destinationStream));
            }
            var encoding = (Encoding)TargetEncoding.Clone();
            if (HtmlOutput)
            {
                encoding.EncoderFallback = new CharacterReferenceFallback();
            }
            var bytes = encoding.GetBytes(output);
            destinationStream.Write(bytes, 0, bytes.Length);
            destinationStream.Flush();
        }

        /// <summary>Writes a character the encoding lacks as "&amp;#N;".</summary>
        private sealed class CharacterReferenceFallback : EncoderFallback
        {
            public override int MaxCharCount => 10;

            public override EncoderFallbackBuffer CreateFallbackBuffer() => new Buffer();

            private sealed class Buffer : EncoderFallbackBuffer
            {
                private string _text = string.Empty;
                private int _index;

                public override int Remaining => _text.Length - _index;

                public override bool Fallback(char charUnknown, int index)
                {
                    _text = "&#" + (int)charUnknown + ";";
                    _index = 0;
                    return true;
                }

                public override bool Fallback(char charUnknownHigh, char charUnknownLow, int index)
                {
                    _text = "&#" + char.ConvertToUtf32(charUnknownHigh, charUnknownLow) + ";";
                    _index = 0;
                    return true;
                }

                public override char GetNextChar() => _index < _text.Length ? _text[_index++] : '\0';

                public override bool MovePrevious()
                {
                    if (_index == 0)
                    {
                        return false;
                    }
                    _index--;
                    return true;
                }

                public override void Reset()
                {
                    _text = string.Empty;
                    _index = 0;
                }
            }
        }
    }
}
