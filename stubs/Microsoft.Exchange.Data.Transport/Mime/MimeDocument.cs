// Stand-in for the MIME document API of the Exchange transport service
// (Microsoft.Exchange.Data.Mime in Microsoft.Exchange.Data.Transport.dll): the document, its parts
// and their header lists, as views over a MimeKit message.
using System;
using System.IO;
using System.Linq;
using Microsoft.Exchange.Data.Transport;

namespace Microsoft.Exchange.Data.Mime
{
    public enum HeaderId
    {
        ContentDisposition,
        ContentId,
        InReplyTo
    }

    public enum ContentTransferEncoding
    {
        Binary
    }

    public class MimeDocument
    {
        private readonly MimeKit.MimeMessage _message;

        internal MimeDocument(MimeKit.MimeMessage message)
        {
            _message = message;
        }

        /// <summary>The top part; its headers are the message headers (Subject, Message-ID, X-...).</summary>
        public MimePart RootPart => new MimePart(_message);
    }

    public class MimePart
    {
        private readonly MimeKit.MimeMessage _message;
        private readonly MimeKit.MimeEntity _entity;

        internal MimePart(MimeKit.MimeMessage message)
        {
            _message = message;
        }

        internal MimePart(MimeKit.MimeEntity entity)
        {
            _entity = entity;
        }

        internal MimeKit.MimeEntity Entity => _message != null ? _message.Body : _entity;

        public HeaderList Headers =>
            _message != null ? new HeaderList(_message.Headers, null) : new HeaderList(_entity.Headers, _entity);

        /// <summary>The decoded content of a leaf part (an attached message is given as its MIME text).</summary>
        public Stream GetContentReadStream()
        {
            var output = new MemoryStream();
            switch (Entity)
            {
                case MimeKit.MimePart part:
                    part.Content?.DecodeTo(output);
                    break;
                case MimeKit.MessagePart messagePart:
                    messagePart.Message?.WriteTo(output);
                    break;
                default:
                    throw new InvalidOperationException("A multipart has no content of its own.");
            }
            output.Position = 0;
            return output;
        }

        /// <summary>A stream whose bytes become the part's content, in the given transfer encoding, when it is closed.</summary>
        public Stream GetContentWriteStream(ContentTransferEncoding transferEncoding)
        {
            if (!(Entity is MimeKit.MimePart part))
            {
                throw new InvalidOperationException("Only a leaf part has content to write.");
            }
            return new CommitStream(bytes =>
            {
                part.Content = new MimeKit.MimeContent(new MemoryStream(bytes));
                part.ContentTransferEncoding = ToMimeKit(transferEncoding);
            });
        }

        private static MimeKit.ContentEncoding ToMimeKit(ContentTransferEncoding transferEncoding)
        {
            switch (transferEncoding)
            {
                case ContentTransferEncoding.Binary:
                    return MimeKit.ContentEncoding.Binary;
                default:
                    throw new ArgumentOutOfRangeException(nameof(transferEncoding));
            }
        }
    }

    public class HeaderList
    {
        private readonly MimeKit.HeaderList _headers;

        internal HeaderList(MimeKit.HeaderList headers, MimeKit.MimeEntity entity)
        {
            _headers = headers;
            Entity = entity;
        }

        internal MimeKit.MimeEntity Entity { get; }

        internal MimeKit.HeaderList Inner => _headers;

        public Header LastChild => _headers.Count == 0 ? null : Wrap(_headers[_headers.Count - 1]);

        public Header FindFirst(string name)
        {
            var header = _headers.FirstOrDefault(h => Same(h, name));
            return header == null ? null : Wrap(header);
        }

        public Header FindFirst(HeaderId headerId) => FindFirst(Header.NameOf(headerId));

        public Header[] FindAll(string name) => _headers.Where(h => Same(h, name)).Select(Wrap).ToArray();

        /// <summary>Inserts the header before the reference header, or at the end when that is null.</summary>
        public Header InsertBefore(Header newChild, Header refChild)
        {
            Detach(newChild);
            var index = refChild == null ? -1 : _headers.IndexOf(refChild.Inner);
            if (refChild != null && index < 0)
            {
                throw new ArgumentException("The reference header is not in this list.", nameof(refChild));
            }
            if (index < 0)
            {
                _headers.Add(newChild.Inner);
            }
            else
            {
                _headers.Insert(index, newChild.Inner);
            }
            newChild.Owner = this;
            return newChild;
        }

        public Header AppendChild(Header newChild) => InsertBefore(newChild, null);

        public void RemoveAll(string name)
        {
            foreach (var header in _headers.Where(h => Same(h, name)).ToList())
            {
                _headers.Remove(header);
            }
        }

        internal void Remove(Header header) => _headers.Remove(header.Inner);

        private Header Wrap(MimeKit.Header header) => new Header(header) { Owner = this };

        private static bool Same(MimeKit.Header header, string name) =>
            string.Equals(header.Field, name, StringComparison.OrdinalIgnoreCase);

        private static void Detach(Header header)
        {
            if (header == null)
            {
                throw new ArgumentNullException(nameof(header));
            }
            header.RemoveFromParent();
        }
    }

    public class Header
    {
        internal Header(MimeKit.Header inner)
        {
            Inner = inner;
        }

        internal MimeKit.Header Inner { get; }

        internal HeaderList Owner { get; set; }

        public string Name => Inner.Field;

        /// <summary>
        /// The decoded value. For Content-Disposition it is the disposition type alone, as in Exchange,
        /// and setting it keeps the parameters (filename and so on).
        /// </summary>
        public string Value
        {
            get
            {
                if (IsContentDisposition && MimeKit.ContentDisposition.TryParse(Inner.Value, out var disposition))
                {
                    return disposition.Disposition;
                }
                return Inner.Value;
            }
            set
            {
                value = value ?? string.Empty;
                if (IsContentDisposition && MimeKit.ContentDisposition.TryParse(Inner.Value, out var disposition))
                {
                    disposition.Disposition = value;
                    var text = disposition.ToString(MimeKit.FormatOptions.Default, System.Text.Encoding.UTF8, true);
                    var colon = text.IndexOf(':');
                    Inner.Value = text.Substring(colon + 1).Trim();
                    return;
                }
                CheckValue(value);
                Inner.Value = value;
            }
        }

        public static Header Create(HeaderId headerId) => new Header(new MimeKit.Header(NameOf(headerId), string.Empty));

        public void RemoveFromParent()
        {
            Owner?.Remove(this);
            Owner = null;
        }

        internal virtual void CheckValue(string value)
        {
        }

        private bool IsContentDisposition =>
            string.Equals(Inner.Field, "Content-Disposition", StringComparison.OrdinalIgnoreCase);

        internal static string NameOf(HeaderId headerId)
        {
            switch (headerId)
            {
                case HeaderId.ContentDisposition:
                    return "Content-Disposition";
                case HeaderId.ContentId:
                    return "Content-ID";
                case HeaderId.InReplyTo:
                    return "In-Reply-To";
                default:
                    throw new ArgumentOutOfRangeException(nameof(headerId));
            }
        }
    }

    /// <summary>An unstructured header; non-ASCII text is written as RFC 2047 encoded words.</summary>
    public class TextHeader : Header
    {
        public TextHeader(string name, string value)
            : base(new MimeKit.Header(name, value ?? string.Empty))
        {
        }
    }

    /// <summary>An unstructured header whose value must be plain ASCII.</summary>
    public class AsciiTextHeader : Header
    {
        public AsciiTextHeader(string name, string value)
            : base(new MimeKit.Header(name, Ascii(value)))
        {
        }

        internal override void CheckValue(string value) => Ascii(value);

        private static string Ascii(string value)
        {
            value = value ?? string.Empty;
            if (value.Any(c => c > 0x7F))
            {
                throw new ArgumentException("An ASCII text header takes ASCII characters only.", nameof(value));
            }
            return value;
        }
    }
}
