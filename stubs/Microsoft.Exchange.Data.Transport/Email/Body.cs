// Stand-in for Body of the Exchange transport service's EmailMessage
// (Microsoft.Exchange.Data.Transport.Email): the message body, found in the MIME structure or in
// the TNEF part, read and written as bytes in the charset named by CharsetName. Writing keeps the
// body's format, as Exchange does; RTF bodies are handed out and taken in as RTF bytes, and
// whatever is written into them is read back in UTF-8.
using System;
using System.IO;
using System.Linq;
using MimeKit;

namespace Microsoft.Exchange.Data.Transport.Email
{
    public enum BodyFormat
    {
        None,
        Text,
        Rtf,
        Html
    }

    public class Body
    {
        private readonly TextPart _part;
        private readonly TnefContent _tnef;
        private readonly int _tnefTag;

        private Body(BodyFormat format, TextPart part, TnefContent tnef, int tnefTag)
        {
            BodyFormat = format;
            _part = part;
            _tnef = tnef;
            _tnefTag = tnefTag;
        }

        public BodyFormat BodyFormat { get; }

        /// <summary>The charset of the bytes the content streams carry; null when there is no body.</summary>
        public string CharsetName
        {
            get
            {
                if (BodyFormat == BodyFormat.None)
                {
                    return null;
                }
                if (_tnef != null)
                {
                    return _tnef.CharsetOf(BodyFormat, _tnefTag);
                }
                return BodyFormat == BodyFormat.Rtf ? "utf-8" : _part.ContentType.Charset ?? "us-ascii";
            }
        }

        public Stream GetContentReadStream()
        {
            if (BodyFormat == BodyFormat.None)
            {
                return new MemoryStream(new byte[0], false);
            }
            byte[] bytes;
            if (_tnef != null)
            {
                bytes = _tnef.ReadBody(BodyFormat, _tnefTag);
            }
            else
            {
                var decoded = new MemoryStream();
                _part.Content?.DecodeTo(decoded);
                bytes = decoded.ToArray();
            }
            return new MemoryStream(bytes, false);
        }

        /// <summary>False when the message has no body or its content cannot be decoded.</summary>
        public bool TryGetContentReadStream(out Stream stream)
        {
            stream = null;
            if (BodyFormat == BodyFormat.None)
            {
                return false;
            }
            try
            {
                stream = GetContentReadStream();
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>A stream whose bytes replace the body content when it is closed.</summary>
        public Stream GetContentWriteStream()
        {
            if (BodyFormat == BodyFormat.None)
            {
                throw new InvalidOperationException("The message has no body to write to.");
            }
            if (_tnef != null)
            {
                return new CommitStream(bytes => _tnef.WriteBody(BodyFormat, _tnefTag, bytes));
            }
            return new CommitStream(bytes =>
            {
                _part.Content = new MimeContent(new MemoryStream(bytes));
                _part.ContentTransferEncoding = _part.GetBestEncoding(EncodingConstraint.SevenBit);
            });
        }

        /// <summary>
        /// The body of the message: inside TNEF when the TNEF part holds one, else the richest text part
        /// (HTML, then RTF, then plain) of the first alternative or related set.
        /// </summary>
        internal static Body Locate(EmailMessage message)
        {
            var tnef = message.FindTnef();
            if (tnef != null)
            {
                try
                {
                    var content = new TnefContent(tnef);
                    var format = content.FindBodyFormat(out var tag);
                    if (format != BodyFormat.None)
                    {
                        return new Body(format, null, content, tag);
                    }
                }
                catch (Exception)
                {
                    // An unreadable TNEF part holds no body; the MIME body is used.
                }
            }
            var part = FindBodyPart(message.MimeMessage.Body);
            return part == null ? new Body(BodyFormat.None, null, null, 0) : new Body(FormatOf(part), part, null, 0);
        }

        internal static TextPart FindBodyPart(MimeEntity entity)
        {
            switch (entity)
            {
                case TextPart text when !text.IsAttachment && FormatOf(text) != BodyFormat.None:
                    return text;
                case MultipartAlternative alternative:
                    var candidates = alternative.Select(FindBodyPart).Where(p => p != null).ToList();
                    return candidates.LastOrDefault(p => FormatOf(p) == BodyFormat.Html)
                           ?? candidates.LastOrDefault(p => FormatOf(p) == BodyFormat.Rtf)
                           ?? candidates.LastOrDefault();
                case MultipartRelated related:
                    return FindBodyPart(related.Root);
                case Multipart multipart:
                    return multipart.Select(FindBodyPart).FirstOrDefault(p => p != null);
                default:
                    return null;
            }
        }

        internal static BodyFormat FormatOf(TextPart part)
        {
            var type = part.ContentType;
            if (type.IsMimeType("text", "html"))
            {
                return BodyFormat.Html;
            }
            if (type.IsMimeType("text", "plain"))
            {
                return BodyFormat.Text;
            }
            if (type.IsMimeType("text", "rtf"))
            {
                return BodyFormat.Rtf;
            }
            return BodyFormat.None;
        }
    }
}
