// Stand-in only (no such class in the real assembly): plays the part of the Exchange transport
// service's categorizer for routing agents. It raises OnSubmittedMessage (again for each forked
// copy), OnResolvedMessage and OnRoutedMessage in that order, and writes the sender a non-delivery
// report for recipients an agent removed with a DSN. The report is handed out as it is, without
// passing it through the agents again.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using MimeKit;

namespace Microsoft.Exchange.Data.Transport.Routing
{
    public sealed class RoutingPipeline
    {
        private readonly List<RoutingAgent> _agents;

        public RoutingPipeline(SmtpServer server, params RoutingAgent[] agents)
        {
            Server = server ?? throw new ArgumentNullException(nameof(server));
            _agents = (agents ?? new RoutingAgent[0]).Where(a => a != null).ToList();
        }

        public SmtpServer Server { get; }

        /// <summary>
        /// Categorizes one submitted mail item. Returns the mail items that leave the categorizer with
        /// at least one recipient: the item itself, its forked copies and any non-delivery reports.
        /// </summary>
        public IList<MailItem> Process(MailItem mailItem)
        {
            var queue = new Queue<MailItem>();
            var submitted = new List<MailItem>();
            queue.Enqueue(mailItem);
            while (queue.Count > 0)
            {
                var item = queue.Dequeue();
                var source = new SubmittedMessageEventSource(item, queue.Enqueue);
                foreach (var agent in _agents)
                {
                    agent.RaiseSubmitted(source, new QueuedMessageEventArgs(item));
                }
                submitted.Add(item);
            }

            foreach (var item in submitted.Where(i => i.Recipients.Count > 0))
            {
                foreach (var agent in _agents)
                {
                    agent.RaiseResolved(new ResolvedMessageEventSource(), new QueuedMessageEventArgs(item));
                }
            }
            foreach (var item in submitted.Where(i => i.Recipients.Count > 0))
            {
                foreach (var agent in _agents)
                {
                    agent.RaiseRouted(new RoutedMessageEventSource(), new QueuedMessageEventArgs(item));
                }
            }

            var reports = submitted.Select(CreateNonDeliveryReport).Where(r => r != null).ToList();
            return submitted.Where(i => i.Recipients.Count > 0).Concat(reports).ToList();
        }

        /// <summary>
        /// A multipart/report NDR to the envelope sender for the recipients removed with a failure DSN
        /// (none for a null reverse path).
        /// </summary>
        private MailItem CreateNonDeliveryReport(MailItem item)
        {
            var failures = item.Recipients.Failures.Where(f => f.DsnType == DsnType.Failure).ToList();
            item.Recipients.Failures.Clear();
            if (failures.Count == 0 || item.FromAddress == RoutingAddress.NullReversePath
                || item.FromAddress.DomainPart == null)
            {
                return null;
            }

            var postmasterDomain = Server.AcceptedDomains
                                       .Select(d => d.NameSpecification)
                                       .FirstOrDefault(d => !d.StartsWith("*.", StringComparison.Ordinal))
                                   ?? item.FromAddress.DomainPart;
            var original = item.Message.MimeMessage;

            var text = new StringBuilder();
            text.AppendLine("Delivery has failed to these recipients or groups:");
            text.AppendLine();
            foreach (var failure in failures)
            {
                text.AppendLine(failure.Recipient.Address.ToString());
                text.AppendLine("Remote server returned '" + failure.Response + "'");
                text.AppendLine();
            }

            var status = new StringBuilder();
            status.Append("Reporting-MTA: dns; ").Append(Server.Name).Append("\r\n\r\n");
            foreach (var failure in failures)
            {
                status.Append("Final-Recipient: rfc822; ").Append(failure.Recipient.Address).Append("\r\n");
                status.Append("Action: failed\r\n");
                status.Append("Status: ").Append(failure.Response.EnhancedStatusCode).Append("\r\n");
                status.Append("Diagnostic-Code: smtp; ").Append(failure.Response).Append("\r\n\r\n");
            }

            var headers = new MemoryStream();
            original.Headers.WriteTo(headers);

            var report = new MultipartReport("delivery-status")
            {
                new TextPart("plain") { Text = text.ToString() },
                new MimePart("message", "delivery-status")
                {
                    Content = new MimeContent(new MemoryStream(Encoding.ASCII.GetBytes(status.ToString()))),
                    ContentTransferEncoding = ContentEncoding.SevenBit
                },
                new MimePart("text", "rfc822-headers")
                {
                    Content = new MimeContent(new MemoryStream(headers.ToArray())),
                    ContentTransferEncoding = ContentEncoding.EightBit
                }
            };

            var ndr = new MimeMessage();
            ndr.From.Add(new MailboxAddress("Microsoft Outlook", "postmaster@" + postmasterDomain));
            ndr.To.Add(MailboxAddress.Parse(item.FromAddress.ToString()));
            ndr.Subject = "Undeliverable: " + (original.Subject ?? string.Empty);
            ndr.Date = DateTimeOffset.Now;
            ndr.MessageId = MimeKit.Utils.MimeUtils.GenerateMessageId(postmasterDomain);
            if (!string.IsNullOrEmpty(original.MessageId))
            {
                ndr.InReplyTo = original.MessageId;
            }
            ndr.Headers.Add("Auto-Submitted", "auto-replied");
            ndr.Body = report;

            using (var mime = new MemoryStream())
            {
                ndr.WriteTo(mime);
                mime.Position = 0;
                return new MailItem(mime, RoutingAddress.NullReversePath, new[] { item.FromAddress });
            }
        }
    }
}
