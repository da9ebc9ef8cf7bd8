// Stand-in for EmailMessage and its recipients of the Exchange transport service
// (Microsoft.Exchange.Data.Transport.Email in Microsoft.Exchange.Data.Transport.dll): a view over
// a MimeKit message that finds the body (in MIME or inside TNEF), the attachments, the security
// and class of the message.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Exchange.Data.Mime;
using MimeKit;

namespace Microsoft.Exchange.Data.Transport.Email
{
    public enum MessageSecurityType
    {
        None,
        ClearSigned,
        OpaqueSigned,
        Encrypted
    }

    public class EmailRecipient
    {
        public EmailRecipient(string displayName, string smtpAddress)
        {
            DisplayName = displayName ?? string.Empty;
            SmtpAddress = smtpAddress ?? string.Empty;
        }

        public string DisplayName { get; }

        public string SmtpAddress { get; }
    }

    public class EmailMessage
    {
        private Body _body;

        internal EmailMessage(MimeMessage message)
        {
            MimeMessage = message;
            MimeDocument = new MimeDocument(message);
            Attachments = new AttachmentCollection(this);
        }

        internal MimeMessage MimeMessage { get; }

        public MimeDocument MimeDocument { get; }

        public AttachmentCollection Attachments { get; }

        public string Subject => MimeMessage.Subject ?? string.Empty;

        /// <summary>The Sender header, or the first From mailbox when there is none; null when neither is set.</summary>
        public EmailRecipient Sender
        {
            get
            {
                var mailbox = MimeMessage.Sender ?? MimeMessage.From.Mailboxes.FirstOrDefault();
                return mailbox == null ? null : new EmailRecipient(mailbox.Name, mailbox.Address);
            }
        }

        /// <summary>The Message-ID header as written, with its angle brackets.</summary>
        public string MessageId => string.IsNullOrEmpty(MimeMessage.MessageId) ? null : "<" + MimeMessage.MessageId + ">";

        public Body Body => _body ?? (_body = Body.Locate(this));

        /// <summary>The application/ms-tnef part (winmail.dat), or null.</summary>
        public Mime.MimePart TnefPart
        {
            get
            {
                var tnef = FindTnef();
                return tnef == null ? null : new Mime.MimePart(tnef);
            }
        }

        public MessageSecurityType MessageSecurityType
        {
            get
            {
                var type = MimeMessage.Body?.ContentType;
                if (type == null)
                {
                    return MessageSecurityType.None;
                }
                if (type.IsMimeType("multipart", "signed"))
                {
                    return MessageSecurityType.ClearSigned;
                }
                if (type.IsMimeType("multipart", "encrypted"))
                {
                    return MessageSecurityType.Encrypted;
                }
                if (type.IsMimeType("application", "pkcs7-mime") || type.IsMimeType("application", "x-pkcs7-mime"))
                {
                    var smimeType = type.Parameters["smime-type"];
                    return string.Equals(smimeType, "signed-data", StringComparison.OrdinalIgnoreCase)
                        ? MessageSecurityType.OpaqueSigned
                        : MessageSecurityType.Encrypted;
                }
                return MessageSecurityType.None;
            }
        }

        /// <summary>Opaque: encrypted or opaque-signed, so the content cannot be read or changed.</summary>
        public bool IsOpaqueMessage =>
            MessageSecurityType == MessageSecurityType.Encrypted || MessageSecurityType == MessageSecurityType.OpaqueSigned;

        /// <summary>Delivery and read reports (multipart/report, REPORT.* classes).</summary>
        public bool IsSystemMessage =>
            (MimeMessage.Body?.ContentType.IsMimeType("multipart", "report") ?? false)
            || MapiMessageClass.StartsWith("REPORT.", StringComparison.OrdinalIgnoreCase);

        /// <summary>The MAPI class: from TNEF when present, else derived from the MIME structure.</summary>
        public string MapiMessageClass
        {
            get
            {
                var tnef = FindTnef();
                if (tnef != null)
                {
                    try
                    {
                        var messageClass = new TnefContent(tnef).MessageClass;
                        if (!string.IsNullOrEmpty(messageClass))
                        {
                            return messageClass;
                        }
                    }
                    catch (Exception)
                    {
                        // An unreadable TNEF part says nothing about the class.
                    }
                }
                var type = MimeMessage.Body?.ContentType;
                if (type != null && type.IsMimeType("multipart", "report"))
                {
                    var reportType = type.Parameters["report-type"] ?? string.Empty;
                    return reportType.Equals("disposition-notification", StringComparison.OrdinalIgnoreCase)
                        ? "REPORT.IPM.Note.IPNRN"
                        : "REPORT.IPM.Note.NDR";
                }
                var calendar = AllEntities(MimeMessage.Body).OfType<TextPart>().FirstOrDefault(p => p.ContentType.IsMimeType("text", "calendar"));
                if (calendar != null)
                {
                    var method = calendar.ContentType.Parameters["method"] ?? string.Empty;
                    if (method.Equals("CANCEL", StringComparison.OrdinalIgnoreCase))
                    {
                        return "IPM.Schedule.Meeting.Canceled";
                    }
                    if (method.Equals("REQUEST", StringComparison.OrdinalIgnoreCase))
                    {
                        return "IPM.Schedule.Meeting.Request";
                    }
                }
                return "IPM.Note";
            }
        }

        /// <summary>Prepares the message for transport: every part gets a 7-bit safe transfer encoding.</summary>
        public void Normalize()
        {
            MimeMessage.Prepare(EncodingConstraint.SevenBit);
        }

        internal MimeKit.MimePart FindTnef() => AllEntities(MimeMessage.Body).OfType<MimeKit.Tnef.TnefPart>().FirstOrDefault();

        /// <summary>The entity and the entities below it, not looking into attached messages.</summary>
        internal static IEnumerable<MimeEntity> AllEntities(MimeEntity entity)
        {
            if (entity == null)
            {
                yield break;
            }
            yield return entity;
            if (entity is Multipart multipart)
            {
                foreach (var child in multipart)
                {
                    foreach (var descendant in AllEntities(child))
                    {
                        yield return descendant;
                    }
                }
            }
        }
    }
}
