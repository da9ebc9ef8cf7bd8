// Stand-in for Attachment and AttachmentCollection of the Exchange transport service's
// EmailMessage (Microsoft.Exchange.Data.Transport.Email): the MIME parts that are not the body,
// then the attachments inside the TNEF part. On a message with a TNEF part, new attachments go
// into the TNEF part (and have no MimePart), as in Exchange.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Exchange.Data.Mime;
using MimeKit;

namespace Microsoft.Exchange.Data.Transport.Email
{
    public enum AttachmentType
    {
        Regular,
        Inline,
        OleObject
    }

    public class Attachment
    {
        private readonly MimeEntity _entity;
        private readonly TnefContent _tnef;
        private readonly int _tnefIndex;
        private EmailMessage _embedded;

        internal Attachment(MimeEntity entity, bool inline)
        {
            _entity = entity;
            AttachmentType = inline ? AttachmentType.Inline : AttachmentType.Regular;
        }

        internal Attachment(TnefContent tnef, int index)
        {
            _tnef = tnef;
            _tnefIndex = index;
            AttachmentType = tnef.GetAttachMethod(index) == 6 ? AttachmentType.OleObject : AttachmentType.Regular;
        }

        public AttachmentType AttachmentType { get; }

        /// <summary>The MIME part of the attachment; null for an attachment inside the TNEF part.</summary>
        public Mime.MimePart MimePart => _entity == null ? null : new Mime.MimePart(_entity);

        public string FileName
        {
            get
            {
                if (_tnef != null)
                {
                    return _tnef.GetFileName(_tnefIndex);
                }
                if (_entity is MimeKit.MimePart part)
                {
                    return part.FileName;
                }
                return _entity.ContentDisposition?.FileName ?? _entity.ContentType.Name
                       ?? (_entity as MessagePart)?.Message?.Subject;
            }
            set
            {
                if (_tnef != null)
                {
                    _tnef.SetFileName(_tnefIndex, value);
                }
                else if (_entity is MimeKit.MimePart part)
                {
                    part.FileName = value;
                }
                else
                {
                    if (_entity.ContentDisposition == null)
                    {
                        _entity.ContentDisposition = new ContentDisposition(ContentDisposition.Attachment);
                    }
                    _entity.ContentDisposition.FileName = value;
                }
            }
        }

        /// <summary>The attached message of a message/rfc822 part; null otherwise (and inside TNEF).</summary>
        public EmailMessage EmbeddedMessage
        {
            get
            {
                if (_embedded == null && _entity is MessagePart messagePart && messagePart.Message != null)
                {
                    _embedded = new EmailMessage(messagePart.Message);
                }
                return _embedded;
            }
        }

        public Stream GetContentReadStream()
        {
            if (_tnef != null)
            {
                return new MemoryStream(_tnef.GetData(_tnefIndex), false);
            }
            return MimePart.GetContentReadStream();
        }

        /// <summary>A stream whose bytes replace the attachment's content when it is closed.</summary>
        public Stream GetContentWriteStream()
        {
            if (_tnef != null)
            {
                return new CommitStream(bytes => _tnef.SetData(_tnefIndex, bytes));
            }
            if (!(_entity is MimeKit.MimePart part))
            {
                throw new InvalidOperationException("An attached message is not written as bytes.");
            }
            return new CommitStream(bytes =>
            {
                part.Content = new MimeContent(new MemoryStream(bytes));
                part.ContentTransferEncoding = part is TextPart
                    ? part.GetBestEncoding(EncodingConstraint.SevenBit)
                    : ContentEncoding.Base64;
            });
        }
    }

    public class AttachmentCollection : IEnumerable<Attachment>
    {
        private readonly EmailMessage _message;

        internal AttachmentCollection(EmailMessage message)
        {
            _message = message;
        }

        public int Count => List().Count;

        public Attachment this[int index] => List()[index];

        /// <summary>Adds an empty attachment; its content is written through GetContentWriteStream.</summary>
        public Attachment Add(string fileName, string contentType)
        {
            var tnef = _message.FindTnef();
            if (tnef != null)
            {
                var content = new TnefContent(tnef);
                return new Attachment(content, content.AddAttachment(fileName, contentType));
            }

            var part = new MimeKit.MimePart(ContentType.Parse(contentType ?? "application/octet-stream"))
            {
                Content = new MimeContent(new MemoryStream()),
                ContentDisposition = new ContentDisposition(ContentDisposition.Attachment),
                ContentTransferEncoding = ContentEncoding.Base64,
                FileName = fileName
            };
            var root = _message.MimeMessage.Body;
            if (root is Multipart mixed && mixed.ContentType.IsMimeType("multipart", "mixed"))
            {
                mixed.Add(part);
            }
            else
            {
                var wrapper = new Multipart("mixed");
                if (root != null)
                {
                    wrapper.Add(root);
                }
                wrapper.Add(part);
                _message.MimeMessage.Body = wrapper;
            }
            return new Attachment(part, false);
        }

        public IEnumerator<Attachment> GetEnumerator() => List().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private List<Attachment> List()
        {
            var attachments = new List<Attachment>();
            var body = Body.FindBodyPart(_message.MimeMessage.Body);
            Collect(_message.MimeMessage.Body, body, false, attachments);
            var tnef = _message.FindTnef();
            if (tnef != null)
            {
                try
                {
                    var content = new TnefContent(tnef);
                    for (var i = 0; i < content.AttachmentCount; i++)
                    {
                        attachments.Add(new Attachment(content, i));
                    }
                }
                catch (Exception)
                {
                    // An unreadable TNEF part contributes no attachments.
                }
            }
            return attachments;
        }

        private static void Collect(MimeEntity entity, TextPart body, bool inRelated, List<Attachment> attachments)
        {
            switch (entity)
            {
                case null:
                case MimeKit.Tnef.TnefPart _:
                    return;
                case MultipartAlternative alternative when body != null && EmailMessage.AllEntities(alternative).Contains(body):
                    return;
                case MultipartRelated related:
                    foreach (var child in related)
                    {
                        Collect(child, body, true, attachments);
                    }
                    return;
                case Multipart multipart:
                    foreach (var child in multipart)
                    {
                        Collect(child, body, inRelated, attachments);
                    }
                    return;
                default:
                    if (entity == body)
                    {
                        return;
                    }
                    var inline = !string.IsNullOrEmpty(entity.ContentId)
                                 && (inRelated || (entity.ContentDisposition?.Disposition ?? string.Empty)
                                     .Equals(ContentDisposition.Inline, StringComparison.OrdinalIgnoreCase));
                    attachments.Add(new Attachment(entity, inline));
                    return;
            }
        }
    }
}
