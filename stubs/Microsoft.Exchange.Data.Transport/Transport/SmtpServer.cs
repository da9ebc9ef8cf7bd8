// Stand-in for SmtpServer, its accepted domains and its address book, as the Exchange transport
// service hands them to agents (Microsoft.Exchange.Data.Transport.dll). The host program fills
// them with the organisation's domains and recipients.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.Exchange.Data.Transport
{
    public enum RecipientType
    {
        User,
        Group,
        Alias
    }

    public class SmtpServer
    {
        /// <summary>Creates the server object the transport hands to agent factories (stand-in: the host calls this).</summary>
        public SmtpServer(string name, IEnumerable<string> acceptedDomains, AddressBook addressBook)
        {
            Name = string.IsNullOrEmpty(name) ? Environment.MachineName : name;
            AcceptedDomains = new AcceptedDomainCollection(acceptedDomains ?? Enumerable.Empty<string>());
            AddressBook = addressBook ?? new AddressBook();
        }

        public string Name { get; }

        public AcceptedDomainCollection AcceptedDomains { get; }

        public AddressBook AddressBook { get; }
    }

    public class AcceptedDomain
    {
        internal AcceptedDomain(string nameSpecification)
        {
            NameSpecification = nameSpecification;
        }

        /// <summary>The domain as configured, e.g. "contoso.com" or "*.contoso.com".</summary>
        public string NameSpecification { get; }

        internal bool Matches(string domain)
        {
            if (NameSpecification.StartsWith("*.", StringComparison.Ordinal))
            {
                var parent = NameSpecification.Substring(2);
                return string.Equals(domain, parent, StringComparison.OrdinalIgnoreCase)
                       || domain.EndsWith("." + parent, StringComparison.OrdinalIgnoreCase);
            }
            return string.Equals(domain, NameSpecification, StringComparison.OrdinalIgnoreCase);
        }
    }

    public class AcceptedDomainCollection : IEnumerable<AcceptedDomain>
    {
        private readonly List<AcceptedDomain> _domains;

        internal AcceptedDomainCollection(IEnumerable<string> domains)
        {
            _domains = domains.Where(d => !string.IsNullOrWhiteSpace(d)).Select(d => new AcceptedDomain(d.Trim())).ToList();
        }

        /// <summary>The accepted domain that covers the domain name (exact entries before wildcards), or null.</summary>
        public AcceptedDomain Find(string domainName)
        {
            if (string.IsNullOrEmpty(domainName))
            {
                return null;
            }
            return _domains.FirstOrDefault(d => !d.NameSpecification.StartsWith("*.", StringComparison.Ordinal) && d.Matches(domainName))
                   ?? _domains.FirstOrDefault(d => d.Matches(domainName));
        }

        public IEnumerator<AcceptedDomain> GetEnumerator() => _domains.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class AddressBookEntry
    {
        /// <summary>A recipient of the organisation; a group or alias lists its members (stand-in: the host calls this).</summary>
        public AddressBookEntry(RoutingAddress primaryAddress, RecipientType recipientType, IEnumerable<RoutingAddress> members = null)
        {
            PrimaryAddress = primaryAddress;
            RecipientType = recipientType;
            Members = (members ?? Enumerable.Empty<RoutingAddress>()).ToList();
        }

        public RoutingAddress PrimaryAddress { get; }

        public RecipientType RecipientType { get; }

        internal List<RoutingAddress> Members { get; }
    }

    public class AddressBook
    {
        private readonly Dictionary<RoutingAddress, AddressBookEntry> _entries = new Dictionary<RoutingAddress, AddressBookEntry>();

        /// <summary>Adds or replaces the entry of its primary address (stand-in: the host calls this).</summary>
        public void Add(AddressBookEntry entry)
        {
            _entries[entry.PrimaryAddress] = entry;
        }

        public AddressBookEntry Find(RoutingAddress smtpAddress)
        {
            return _entries.TryGetValue(smtpAddress, out var entry) ? entry : null;
        }

        /// <summary>Whether the address is a member of the group or alias, directly or through nested groups.</summary>
        public bool IsMemberOf(RoutingAddress recipientSmtpAddress, RoutingAddress groupSmtpAddress)
        {
            var seen = new HashSet<RoutingAddress>();
            var pending = new Queue<RoutingAddress>();
            pending.Enqueue(groupSmtpAddress);
            while (pending.Count > 0)
            {
                var group = Find(pending.Dequeue());
                if (group == null || group.RecipientType == RecipientType.User || !seen.Add(group.PrimaryAddress))
                {
                    continue;
                }
                foreach (var member in group.Members)
                {
                    if (member == recipientSmtpAddress)
                    {
                        return true;
                    }
                    pending.Enqueue(member);
                }
            }
            return false;
        }
    }
}
