// Stand-in for the search request and response types of System.DirectoryServices.Protocols:
// SearchRequest, SearchResponse, SearchResultEntry and DirectoryAttribute.
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Text;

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
    }

    public abstract class DirectoryResponse
    {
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
