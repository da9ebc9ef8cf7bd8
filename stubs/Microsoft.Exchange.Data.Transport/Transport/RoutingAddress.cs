// Stand-in for Microsoft.Exchange.Data.Transport.RoutingAddress of the Exchange transport
// service (Microsoft.Exchange.Data.Transport.dll): an SMTP envelope address.
using System;

namespace Microsoft.Exchange.Data.Transport
{
    public struct RoutingAddress : IEquatable<RoutingAddress>
    {
        /// <summary>The empty reverse path of bounces and other system mail, written "&lt;&gt;".</summary>
        public static readonly RoutingAddress NullReversePath = new RoutingAddress("<>");

        private readonly string _address;

        public RoutingAddress(string address)
        {
            address = (address ?? string.Empty).Trim();
            if (address.Length > 2 && address[0] == '<' && address[address.Length - 1] == '>')
            {
                address = address.Substring(1, address.Length - 2).Trim();
            }
            _address = address.Length == 0 ? "<>" : address;
        }

        /// <summary>The part after the last '@', or null when the address has none.</summary>
        public string DomainPart
        {
            get
            {
                var at = _address?.LastIndexOf('@') ?? -1;
                return at < 0 || at == _address.Length - 1 ? null : _address.Substring(at + 1);
            }
        }

        public string LocalPart
        {
            get
            {
                var at = _address?.LastIndexOf('@') ?? -1;
                return at <= 0 ? null : _address.Substring(0, at);
            }
        }

        public override string ToString() => _address ?? string.Empty;

        public bool Equals(RoutingAddress other) =>
            string.Equals(ToString(), other.ToString(), StringComparison.OrdinalIgnoreCase);

        public override bool Equals(object obj) => obj is RoutingAddress other && Equals(other);

        public override int GetHashCode() => StringComparer.OrdinalIgnoreCase.GetHashCode(ToString());

        public static bool operator ==(RoutingAddress a, RoutingAddress b) => a.Equals(b);

        public static bool operator !=(RoutingAddress a, RoutingAddress b) => !a.Equals(b);
    }
}
