// Stand-in for the search request and response types of System.DirectoryServices.Protocols:
// SearchRequest, SearchResponse, SearchResultEntry and DirectoryAttribute, and the directory controls they
// carry, of which only the paged-results control is built from its value.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;
using Asn1 = Novell.Directory.Ldap.Asn1;

namespace System.DirectoryServices.Protocols
{
    public enum SearchScope
    {
        Base = 0,
        OneLevel = 1,
        Subtree = 2
    }

    public abstract class DirectoryRequest
    {
        public DirectoryControlCollection Controls { get; } = new DirectoryControlCollection();
    }

    public abstract class DirectoryResponse
    {
        public DirectoryControl[] Controls { get; internal set; } = new DirectoryControl[0];
    }

    public class DirectoryControlCollection : List<DirectoryControl>
    {
    }

    public class DirectoryControl
    {
        private readonly byte[] _value;

        public DirectoryControl(string type, byte[] value, bool isCritical, bool serverSide)
        {
            Type = type;
            _value = value;
            IsCritical = isCritical;
        }

        public string Type { get; private set; }

        public bool IsCritical { get; private set; }

        public virtual byte[] GetValue() => _value;
    }

    /// <summary>Asks for one page of a search (the paged-results control; value: SEQUENCE { size, cookie }).</summary>
    public class PageResultRequestControl : DirectoryControl
    {
        internal const string Oid = "1.2.840.113556.1.4.319";
        private readonly int _pageSize;

        public PageResultRequestControl(int pageSize) : base(Oid, null, true, true)
        {
            _pageSize = pageSize;
        }

        public byte[] Cookie { get; set; } = new byte[0];

        public override byte[] GetValue()
        {
            var value = new Asn1.Asn1Sequence();
            value.add(new Asn1.Asn1Integer(_pageSize));
            value.add(new Asn1.Asn1OctetString((sbyte[])(Array)Cookie));
            return (byte[])(Array)value.getEncoding(new Asn1.LBEREncoder());
        }
    }

    /// <summary>The server's answer to a page: the cookie that asks for the next one, empty after the last.</summary>
    public class PageResultResponseControl : DirectoryControl
    {
        internal PageResultResponseControl(byte[] value, bool isCritical) : base(PageResultRequestControl.Oid, value, isCritical, true)
        {
            var sequence = (Asn1.Asn1Sequence)new Asn1.LBERDecoder().decode((sbyte[])(Array)value);
            Cookie = (byte[])(Array)((Asn1.Asn1OctetString)sequence.get_Renamed(1)).byteValue();
        }

        public byte[] Cookie { get; private set; }
    }

    public class SearchRequest : DirectoryRequest
    {
        public string DistinguishedName { get; set; }

        /// <summary>An LDAP filter string.</summary>
        public object Filter { get; set; }

        public SearchScope Scope { get; set; } = SearchScope.Subtree;

        /// <summary>Most entries to return; 0 means no limit.</summary>
        public int SizeLimit { get; set; }

        /// <summary>Attributes to return; empty asks for all user attributes.</summary>
        public StringCollection Attributes { get; } = new StringCollection();
    }

    public class SearchResponse : DirectoryResponse
    {
        public SearchResultEntryCollection Entries { get; } = new SearchResultEntryCollection();
    }

    public class SearchResultEntryCollection : IEnumerable
    {
        private readonly List<SearchResultEntry> _entries = new List<SearchResultEntry>();

        public int Count => _entries.Count;

        public SearchResultEntry this[int index] => _entries[index];

        internal void Add(SearchResultEntry entry) => _entries.Add(entry);

        public IEnumerator GetEnumerator() => _entries.GetEnumerator();
    }

    public class SearchResultEntry
    {
        internal SearchResultEntry(string distinguishedName)
        {
            DistinguishedName = distinguishedName;
        }

        public string DistinguishedName { get; private set; }

        public SearchResultAttributeCollection Attributes { get; } = new SearchResultAttributeCollection();
    }

    /// <summary>The attributes of an entry by name, ignoring case; a missing one reads as null.</summary>
    public class SearchResultAttributeCollection
    {
        private readonly Dictionary<string, DirectoryAttribute> _attributes = new Dictionary<string, DirectoryAttribute>(StringComparer.OrdinalIgnoreCase);

        public DirectoryAttribute this[string attributeName]
        {
            get
            {
                DirectoryAttribute attribute;
                return _attributes.TryGetValue(attributeName, out attribute) ? attribute : null;
            }
        }

        internal void Add(DirectoryAttribute attribute) => _attributes[attribute.Name] = attribute;
    }

    public class DirectoryAttribute
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false, true);
        private readonly List<byte[]> _values = new List<byte[]>();

        internal DirectoryAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public int Count => _values.Count;

        /// <summary>The value as a string when it is valid UTF-8, otherwise as its bytes.</summary>
        public object this[int index]
        {
            get
            {
                try
                {
                    return Utf8.GetString(_values[index]);
                }
                catch (DecoderFallbackException)
                {
                    return _values[index];
                }
            }
        }

        internal void AddRaw(byte[] value) => _values.Add(value);
    }
}
