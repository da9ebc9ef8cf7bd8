// Stand-in for the routing agent API of the Exchange transport service
// (Microsoft.Exchange.Data.Transport.Routing in Microsoft.Exchange.Data.Transport.dll): the agent
// base class and factory, the categorizer events and their event sources.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Exchange.Data.Transport.Routing
{
    public delegate void SubmittedMessageEventHandler(SubmittedMessageEventSource source, QueuedMessageEventArgs e);

    public delegate void ResolvedMessageEventHandler(ResolvedMessageEventSource source, QueuedMessageEventArgs e);

    public delegate void RoutedMessageEventHandler(RoutedMessageEventSource source, QueuedMessageEventArgs e);

    public struct RoutingDomain
    {
        public RoutingDomain(string domain)
        {
            if (string.IsNullOrWhiteSpace(domain))
            {
                throw new ArgumentException("A routing domain needs a name.", nameof(domain));
            }
            Domain = domain.Trim();
        }

        public string Domain { get; }

        public override string ToString() => Domain ?? string.Empty;
    }

    public abstract class RoutingAgent
    {
        private SubmittedMessageEventHandler _submitted;
        private ResolvedMessageEventHandler _resolved;
        private RoutedMessageEventHandler _routed;

        protected event SubmittedMessageEventHandler OnSubmittedMessage
        {
            add { _submitted += value; }
            remove { _submitted -= value; }
        }

        protected event ResolvedMessageEventHandler OnResolvedMessage
        {
            add { _resolved += value; }
            remove { _resolved -= value; }
        }

        protected event RoutedMessageEventHandler OnRoutedMessage
        {
            add { _routed += value; }
            remove { _routed -= value; }
        }

        internal void RaiseSubmitted(SubmittedMessageEventSource source, QueuedMessageEventArgs e) => _submitted?.Invoke(source, e);

        internal void RaiseResolved(ResolvedMessageEventSource source, QueuedMessageEventArgs e) => _resolved?.Invoke(source, e);

        internal void RaiseRouted(RoutedMessageEventSource source, QueuedMessageEventArgs e) => _routed?.Invoke(source, e);
    }

    public abstract class RoutingAgentFactory
    {
        public abstract RoutingAgent CreateAgent(SmtpServer server);
    }

    public class SubmittedMessageEventSource
    {
        private readonly MailItem _mailItem;
        private readonly Action<MailItem> _submitFork;

        internal SubmittedMessageEventSource(MailItem mailItem, Action<MailItem> submitFork)
        {
            _mailItem = mailItem;
            _submitFork = submitFork;
        }

        /// <summary>
        /// Keeps the listed recipients on the current message and moves the others to a copy of it,
        /// which is submitted again (and so raises OnSubmittedMessage once more).
        /// </summary>
        public void Fork(List<EnvelopeRecipient> recipients)
        {
            if (recipients == null || recipients.Count == 0)
            {
                throw new ArgumentException("Fork needs at least one recipient.", nameof(recipients));
            }
            var all = _mailItem.Recipients.ToList();
            if (recipients.Any(r => !all.Contains(r)))
            {
                throw new ArgumentException("Only recipients of the current message can be forked.", nameof(recipients));
            }
            var others = all.Where(r => !recipients.Contains(r)).ToList();
            if (others.Count == 0)
            {
                return;
            }
            var fork = _mailItem.Fork(others);
            foreach (var recipient in others)
            {
                _mailItem.Recipients.Remove(recipient);
            }
            _submitFork(fork);
        }
    }

    public class ResolvedMessageEventSource
    {
        internal ResolvedMessageEventSource()
        {
        }
    }

    public class RoutedMessageEventSource
    {
        internal RoutedMessageEventSource()
        {
        }
    }
}
