// Stand-in for the mail item classes of the Exchange transport service
// (Microsoft.Exchange.Data.Transport.dll): MailItem, its envelope recipients, SMTP responses and
// the queued-message event arguments. The message is parsed and written with MimeKit.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Exchange.Data.Transport.Email;
using Microsoft.Exchange.Data.Transport.Routing;

namespace Microsoft.Exchange.Data.Transport
{
    public enum DeliveryMethod
    {
        /// <summary>Origin not recorded (the default of a mail item the host creates).</summary>
        Unknown = 0,
        Smtp = 1
    }

    public enum DsnType
    {
        Failure = 1
    }

    public struct SmtpResponse
    {
        public SmtpResponse(string statusCode, string enhancedStatusCode, params string[] statusText)
        {
            StatusCode = statusCode;
            EnhancedStatusCode = enhancedStatusCode;
            StatusText = statusText ?? new string[0];
        }

        public string StatusCode { get; }

        public string EnhancedStatusCode { get; }

        public string[] StatusText { get; }

        public override string ToString() =>
            string.Join(" ", new[] { StatusCode, EnhancedStatusCode }.Concat(StatusText ?? new string[0])
                .Where(s => !string.IsNullOrEmpty(s)));
    }

    public class EnvelopeRecipient
    {
        internal EnvelopeRecipient(RoutingAddress address)
        {
            Address = address;
        }

        public RoutingAddress Address { get; }

        /// <summary>The routing domain set by <see cref="SetRoutingOverride"/>, or null.</summary>
        public RoutingDomain? RoutingOverride { get; private set; }

        public void SetRoutingOverride(RoutingDomain routingDomain)
        {
            RoutingOverride = routingDomain;
        }
    }

    /// <summary>A recipient removed with a delivery status notification, kept for the NDR the host sends.</summary>
    internal sealed class RecipientFailure
    {
        internal RecipientFailure(EnvelopeRecipient recipient, DsnType dsnType, SmtpResponse response)
        {
            Recipient = recipient;
            DsnType = dsnType;
            Response = response;
        }

        internal EnvelopeRecipient Recipient { get; }

        internal DsnType DsnType { get; }

        internal SmtpResponse Response { get; }
    }

    public class EnvelopeRecipientCollection : IEnumerable<EnvelopeRecipient>
    {
        private readonly List<EnvelopeRecipient> _recipients = new List<EnvelopeRecipient>();

        internal readonly List<RecipientFailure> Failures = new List<RecipientFailure>();

        internal EnvelopeRecipientCollection()
        {
        }

        public int Count => _recipients.Count;

        public EnvelopeRecipient this[int index] => _recipients[index];

        public EnvelopeRecipient Add(RoutingAddress address)
        {
            var recipient = new EnvelopeRecipient(address);
            _recipients.Add(recipient);
            return recipient;
        }

        public bool Remove(EnvelopeRecipient recipient) => _recipients.Remove(recipient);

        /// <summary>Removes the recipient and has the transport send the sender a DSN with the response.</summary>
        public bool Remove(EnvelopeRecipient recipient, DsnType dsnType, SmtpResponse smtpResponse)
        {
            if (!_recipients.Remove(recipient))
            {
                return false;
            }
            Failures.Add(new RecipientFailure(recipient, dsnType, smtpResponse));
            return true;
        }

        internal void Attach(EnvelopeRecipient recipient) => _recipients.Add(recipient);

        /// <summary>
        /// Enumerates a snapshot, so that agents may remove recipients while they walk the collection,
        /// as they do on the real transport.
        /// </summary>
        public IEnumerator<EnvelopeRecipient> GetEnumerator() => _recipients.ToList().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class MailItem
    {
        /// <summary>
        /// Creates a mail item from a MIME message and its SMTP envelope, as the transport service
        /// does on submission (stand-in: the host program calls this).
        /// </summary>
        public MailItem(Stream mimeStream, RoutingAddress fromAddress, IEnumerable<RoutingAddress> recipients)
        {
            if (mimeStream == null)
            {
                throw new ArgumentNullException(nameof(mimeStream));
            }
            Message = new EmailMessage(MimeKit.MimeMessage.Load(mimeStream));
            FromAddress = fromAddress;
            Recipients = new EnvelopeRecipientCollection();
            foreach (var recipient in recipients ?? Enumerable.Empty<RoutingAddress>())
            {
                Recipients.Add(recipient);
            }
        }

        private MailItem(MailItem source, IEnumerable<EnvelopeRecipient> recipients)
        {
            using (var copy = source.GetMimeReadStream())
            {
                Message = new EmailMessage(MimeKit.MimeMessage.Load(copy));
            }
            FromAddress = source.FromAddress;
            InboundDeliveryMethod = source.InboundDeliveryMethod;
            OriginalAuthenticator = source.OriginalAuthenticator;
            OriginatingDomain = source.OriginatingDomain;
            Recipients = new EnvelopeRecipientCollection();
            foreach (var recipient in recipients)
            {
                Recipients.Attach(recipient);
            }
        }

        public EmailMessage Message { get; private set; }

        public RoutingAddress FromAddress { get; set; }

        public EnvelopeRecipientCollection Recipients { get; }

        public DeliveryMethod InboundDeliveryMethod { get; set; }

        /// <summary>The authentication source the message came in with (empty when anonymous).</summary>
        public string OriginalAuthenticator { get; set; } = string.Empty;

        /// <summary>The domain of the client that submitted the message (HELO/EHLO domain).</summary>
        public string OriginatingDomain { get; set; } = string.Empty;

        /// <summary>The message as it stands, in MIME.</summary>
        public Stream GetMimeReadStream()
        {
            var stream = new MemoryStream();
            Message.MimeMessage.WriteTo(stream);
            stream.Position = 0;
            return stream;
        }

        /// <summary>A stream whose MIME content replaces the message when it is closed.</summary>
        public Stream GetMimeWriteStream()
        {
            return new CommitStream(bytes =>
            {
                using (var input = new MemoryStream(bytes))
                {
                    Message = new EmailMessage(MimeKit.MimeMessage.Load(input));
                }
            });
        }

        /// <summary>A copy of this item for the given recipients (used when a message is forked).</summary>
        internal MailItem Fork(IEnumerable<EnvelopeRecipient> recipients) => new MailItem(this, recipients);
    }

    public class QueuedMessageEventArgs : EventArgs
    {
        internal QueuedMessageEventArgs(MailItem mailItem)
        {
            MailItem = mailItem;
        }

        public MailItem MailItem { get; }
    }

    /// <summary>A memory stream that hands its bytes to a callback once, when closed.</summary>
    internal sealed class CommitStream : MemoryStream
    {
        private Action<byte[]> _commit;

        internal CommitStream(Action<byte[]> commit)
        {
            _commit = commit;
        }

        protected override void Dispose(bool disposing)
        {
            var commit = _commit;
            _commit = null;
            if (commit != null)
            {
                commit(ToArray());
            }
            base.Dispose(disposing);
        }
    }
}
