using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;
using LordeTro.Shared.Domain.ActiveDirectory;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Properties;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.Shared.Domain.Models.ObjectSearchers
{
    /// <summary>
    ///     Perform TARTE heuristics and advanced AD object search.
    /// </summary>
    public class ActiveDirectorySearcher : IObjectSearcher
    {
        #region Constants

        /// <summary>
        ///     The LDAP prefix.
        /// </summary>
        public const string LDAP_PREFIX = "LDAP://";

        /// <summary>
        ///     The GlobalCatalog prefix.
        /// </summary>
        public const string GC_PREFIX = "GC://";

        /// <summary>
        ///     The LDAP filter for searching objects of recipient types.
        /// </summary>
        public const string LDAP_FILTER_RECIPIENTS = "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group)(objectClass=contact))(proxyAddresses=*)(name={0}))";

        /// <summary>
        ///     The LDAP filter for searching users and groups.
        /// </summary>
        public const string LDAP_FILTER_USERS_GROUPS = "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group))(name={0}))";

        /// <summary>
        ///     The LDAP filter for searching users and groups.
        /// </summary>
        public const string LDAP_FILTER_USERS_GROUPS_MAILENABLED = "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group))(proxyAddresses=*)(name={0}))";

        /// <summary>
        ///     The LDAP filter for searching containers.
        /// </summary>
        public const string LDAP_FILTER_CONTAINERS = "(&(|(objectCategory=organizationalUnit)(objectCategory=domainDNS))(name={0}))";

        /// <summary>
        ///     The LDAP filter for searching mailboxes.
        /// </summary>
        public const string LDAP_FILTER_MAILBOX = "(&(&(objectCategory=person)(objectClass=user))(proxyAddresses=*)(homeMDB=*)(|(name={0})(sAMAccountName={0})(mailNickname={0})))";

        /// <summary>
        ///     The LDAP filter for searching objects permissions.
        /// </summary>
        public const string LDAP_FILTER_PERMISSIONS = "(&(|(mailNickname={0})(name={0})(sAMAccountName={0}))(!groupType=2)(!groupType=4)(!groupType=8)(|(&(objectCategory=person)(objectClass=user))(objectCategory=group)(objectCategory=foreignSecurityPrincipal)))";

        /// <summary>
        ///     The LDAP filter for searching objects members.
        /// </summary>
        public const string LDAP_FILTER_MEMBERS = "(&(objectClass=*)(memberOf={0}))";

        /// <summary>
        ///     The LDAP filter for searching users and contacts.
        /// </summary>
        public const string LDAP_FILTER_USERS_CONTACTS = "(&(|(&(objectCategory=person)(objectClass=user))(objectClass=contact))(proxyAddresses=*)(name={0}))";

        /// <summary>
        ///     The LDAP filter for searching groups.
        /// </summary>
        public const string LDAP_FILTER_GROUPS = "(&(objectClass=group)(proxyAddresses=*)(name={0}))";

        /// <summary>
        ///     The LDAP filter for searching specific objects type.
        /// </summary>
        public const string LDAP_FILTER_BY_TYPES = "(&(|(FILTER))(proxyAddresses=*)(name={0}))";

        #endregion

        /// <summary>
        ///     The buffer size of ADsisearcher.ReadEntry
        /// </summary>
        private const int BufferSize = 100;

        /// <summary>
        ///     Common object types to search.
        /// </summary>
        public enum CommonObjectTypes
        {
            /// <summary>
            /// Each member except UsersContacts, Recipients ordering aside, maps to a filter in
            /// FilterByCommonType.
            /// </summary>
            UsersGroups,

            UsersGroupsComputers,

            UsersContacts,

            Recipients,

            UsersGroupsMailEnabled,

            Containers,

            /// <summary>
            /// Search is limited to mail-enabled groups.
            /// </summary>
            MailGroups
        }

        #region Search filters

        /// <summary>
        ///     A list of filters to restrict a search to a particular
        ///     type of recipient in Active Directory.
        /// </summary>
        public static readonly Dictionary<RecipientType, string> FilterByType = new Dictionary<RecipientType, string>
        {
            {RecipientType.UserMailbox, "(|(msExchRecipientDisplayType=1073741824)(msExchRecipientDisplayType=7)(msExchRecipientDisplayType=8))"},
            {RecipientType.MailUser, "(&(objectClass=user)(msExchRecipientDisplayType=6))"},
            {RecipientType.MailContact, "(&(objectClass=contact)(msExchRecipientDisplayType=6))"},
            {RecipientType.MailUniversalDistributionGroup, "(msExchRecipientDisplayType=1)"},
            {RecipientType.MailUniversalSecurityGroup, "(msExchRecipientDisplayType=1073741833)"},
            {RecipientType.DynamicDistributionGroup, "(msExchRecipientDisplayType=3)"}
        };

        /// <summary>
        ///     A list of filters to restrict a search to a particular
        ///     type of object in Active Directory.
        /// </summary>
        private static readonly Dictionary<CommonObjectTypes, string> FilterByCommonType = new Dictionary<CommonObjectTypes, string>
        {
            {CommonObjectTypes.UsersGroups, LDAP_FILTER_USERS_GROUPS},
            {CommonObjectTypes.UsersGroupsComputers, "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group)(objectCategory=computer))(name={0}))"},
            {CommonObjectTypes.Recipients, LDAP_FILTER_RECIPIENTS},
            {CommonObjectTypes.UsersGroupsMailEnabled, LDAP_FILTER_USERS_GROUPS_MAILENABLED},
            {CommonObjectTypes.UsersContacts, LDAP_FILTER_USERS_CONTACTS},
            {CommonObjectTypes.Containers, LDAP_FILTER_CONTAINERS},
            {CommonObjectTypes.MailGroups, LDAP_FILTER_GROUPS}
        };

        #endregion

        #region Miscelaneous fields

        /// <summary>
        ///     The results buffer.
        /// </summary>
        private readonly List<IObjectSearchResult> _resultsBuffer = new List<IObjectSearchResult>();

        /// <summary>
        ///     The ID format.
        /// </summary>
        private readonly UniqueIdFormat _uniqueIdFormat;

        /// <summary>
        ///     The search results buffer.
        /// </summary>
        private readonly List<IObjectSearchResult> _searchResults = new List<IObjectSearchResult>();

        /// <summary>
        ///     Indicates whether the search is in progress.
        /// </summary>
        private bool _isSearching;

        /// <summary>
        ///     The LDAP filter.
        /// </summary>
        private string _ldapFilter;

        #endregion

        /// <summary>
        ///     Constructor. Default filter is <see cref="LDAP_FILTER_USERS_GROUPS" />
        /// </summary>
        [Obsolete("Please use the other, RecipientTypes based constructor instead.")]
        public ActiveDirectorySearcher(UniqueIdFormat uniqueIdFormat = UniqueIdFormat.DistinguishedName, string ldapFilter = LDAP_FILTER_USERS_GROUPS, string initialFilter = "", int maxResults = 1000, string scope = "")
        {
            // The LDAP filter must contain a single {0} placeholder; StartSearch formats the
            // search text into it.
            _uniqueIdFormat = uniqueIdFormat;
            _ldapFilter = ldapFilter;
            MaxResults = maxResults;
            // A null filter is turned into an empty one, which StartSearch treats as "*".
            Filter = initialFilter ?? "";
            Exclude = new Collection<string>();
            Scope = scope;
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="uniqueIdFormat">the unique ID format</param>
        /// <param name="recipientTypes">the recipient types filter</param>
        /// <param name="initialFilter">the initial filter</param>
        /// <param name="maxResults">the maximum results to return</param>
        /// <param name="scope">the search scope</param>
        public ActiveDirectorySearcher(UniqueIdFormat uniqueIdFormat, IEnumerable<RecipientType> recipientTypes, string initialFilter = "", int maxResults = 1000, string scope = "")
        {
            var ldapFilter = string.Empty;

            // The sequence is enumerated twice, once here and once by the loop, so it should be
            // repeatable.
            if (recipientTypes.Any()) {
                foreach (var type in recipientTypes) {
                    // Types without an entry in FilterByType are skipped without notice.
                    if (FilterByType.ContainsKey(type))
                        ldapFilter += FilterByType[type];
                }
                // The "FILTER" token inside the OR clause is replaced with the joined type
                // filters, for example two types give "(|(a)(b))".
                ldapFilter = LDAP_FILTER_BY_TYPES.Replace("(FILTER)", ldapFilter);
            } else
                ldapFilter = LDAP_FILTER_USERS_GROUPS;

            _uniqueIdFormat = uniqueIdFormat;
            _ldapFilter = ldapFilter;
            MaxResults = maxResults;
            Filter = initialFilter ?? "";
            Exclude = new Collection<string>();
            Scope = scope;
        }

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="uniqueIdFormat">the unique ID format</param>
        /// <param name="objectTypes">the object types filter</param>
        /// <param name="initialFilter">the initial filter</param>
        /// <param name="maxResults">the maximum results to return</param>
        /// <param name="scope">the search scope</param>
        public ActiveDirectorySearcher(UniqueIdFormat uniqueIdFormat, CommonObjectTypes objectTypes, string initialFilter = "", int maxResults = 1000, string scope = "")
        {
            string ldapFilter;

            // A type with no filter entry falls back to users and groups.
            if (FilterByCommonType.ContainsKey(objectTypes))
                ldapFilter = FilterByCommonType[objectTypes];
            else
                ldapFilter = LDAP_FILTER_USERS_GROUPS;

            _uniqueIdFormat = uniqueIdFormat;
            _ldapFilter = ldapFilter;
            MaxResults = maxResults;
            Filter = initialFilter ?? "";
            Exclude = new Collection<string>();
            Scope = scope;
        }

        #region Private methods

        /// <summary>
        ///     Adds the results to the search buffer.
        /// </summary>
        /// <param name="searchResults">the search results</param>
        private void AddSearchResults(IEnumerable<IObjectSearchResult> searchResults)
        {
            // Collects each batch that StartSearch passes to the delegate.
            _searchResults.AddRange(searchResults);
        }

        /// <summary>
        ///     Escapes the LDAP filter special characters of a search text, keeping its wildcards.
        /// </summary>
        /// <param name="value">the search text</param>
        /// <returns>the escaped search text</returns>
        private static string EscapeLdapFilterValue(string value)
        {
            // The backslash is escaped first so the backslashes added by the later replacements
            // are not escaped again; '*' is left as is so it still acts as a wildcard.
            return value.Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        #endregion

        #region Public methods

        /// <summary>
        ///     Adds an LDAP filter
        /// </summary>
        public void AddLdapFilter(string ldapFilter)
        {
            // The new filter, a whole filter in parentheses like the current one, is ANDed in
            // front of it, so later calls keep narrowing the search; any {0} in the argument is
            // also formatted by StartSearch.
            _ldapFilter = string.Format("(&{0}{1})", ldapFilter, _ldapFilter);
        }

        /// <summary>
        ///     Performs a TARTE search.
        /// </summary>
        /// <returns>Returns the suggestions found by the search</returns>
        public IEnumerable<IObjectSearchResult> Search()
        {
            // The results of an earlier search are cleared first, and the returned list is the
            // same instance each time.
            _searchResults.Clear();
            StartSearch(AddSearchResults);
            return _searchResults;
        }

        /// <summary>
        ///     Starts a TARTE search.
        /// </summary>
        /// <param name="addSearchResultsDelegate">the delegate to call when results are found</param>
        public void StartSearch(AddSearchResultsDelegate addSearchResultsDelegate)
        {
            // StopSearch clears this flag so that the result loop stops at the next entry.
            _isSearching = true;

            try {
                int resultCount = 0;
                _resultsBuffer.Clear();

                string domainScope;
                var scopeName = Scope;
                // An LDAP path in Scope is used as is, without conversion to DC parts.
                if (Scope.StartsWith(LDAP_PREFIX))
                    domainScope = Scope;
                else {
                    if (Scope == Resources.ENTIRE_DIRECTORY || string.IsNullOrEmpty(Scope)) {
                        // The forest name is used for this call only; Scope keeps its value.
                        scopeName = Forest.GetCurrentForest().Name; //Add first common domain (the Global Catalog)
                        domainScope = GC_PREFIX;
                    } else
                        domainScope = LDAP_PREFIX;

                    var dcArray = scopeName.Split('.');
                    for (int i = 0; i < dcArray.Length; i++)
                        domainScope += ("DC=" + dcArray[i] + ",");
                    domainScope = domainScope.TrimEnd(',');
                }

                // This entry is disposed of only by the searcher built from it; the domain-wide
                // searcher does not use it.
                var directoryEntry = new DirectoryEntry(domainScope);

                try {
                    //  Force an exception if we can't actually connect to the domain - for example, we're not connected to the network, or
                    //  the domain is down or unreachable.
                    object nativeObject = directoryEntry.NativeObject;
                } catch (Exception e) {
                    // A failed bind ends the search silently for the caller; only the log records
                    // it and no batch is delivered.
                    Logger.Instance.WriteToLogFile(string.Format("Could not read information from domain controller {0}, error: {1}", domainScope, e.Message), EventSeverity.Error);
                    _isSearching = false;
                    return;
                }

                // The scope name was already made non-empty above, so the default-searcher branch below is
                // reached only with an empty scope.
                if (string.IsNullOrEmpty(Scope)) Scope = "";
                using (var directorySearcher = string.IsNullOrEmpty(scopeName) ? new DirectorySearcher() : new DirectorySearcher(directoryEntry)) {
                    // The search text is surrounded by wildcards for a substring match; an empty
                    // text matches every name.
                    var filter = string.IsNullOrEmpty(Filter) ? "*" : "*" + EscapeLdapFilterValue(Filter) + "*";

                    directorySearcher.SearchScope = SearchScope.Subtree;
                    // Format fills each {0} in the filter; a filter with other braces would throw
                    // FormatException.
                    directorySearcher.Filter = string.Format(_ldapFilter, filter);
                    // The size limit is applied by the server (zero: none), and the loop below
                    // also stops after MaxResults entries.
                    directorySearcher.SizeLimit = MaxResults;
                    // Paging by 100 lets more results come back than the server's single-page
                    // limit.
                    directorySearcher.PageSize = BufferSize;

                    directorySearcher.PropertiesToLoad.Clear();
                    directorySearcher.PropertiesToLoad.Add("name");
                    directorySearcher.PropertiesToLoad.Add("objectClass");
                    directorySearcher.PropertiesToLoad.Add("canonicalName");
                    directorySearcher.PropertiesToLoad.Add("sAMAccountName");
                    // Only the properties needed for the selected ID format are requested.
                    if (_uniqueIdFormat == UniqueIdFormat.ObjectGuid)
                        directorySearcher.PropertiesToLoad.Add("objectGUID");
                    if (_uniqueIdFormat == UniqueIdFormat.SmtpAddress) {
                        directorySearcher.PropertiesToLoad.Add("mail");
                        directorySearcher.PropertiesToLoad.Add("proxyAddresses");
                    }
                    if (_uniqueIdFormat == UniqueIdFormat.DomainBackSlashLoginName) {
                        directorySearcher.PropertiesToLoad.Add("objectSid");
                    }
                    directorySearcher.PropertiesToLoad.Add("distinguishedName");

                    foreach (SearchResult searchResult in directorySearcher.FindAll()) {
                        // The flag is checked once per entry, so StopSearch takes effect between
                        // entries, not within one.
                        if (!_isSearching) break;

                        // Objects whose canonical name is in Exclude are skipped and not counted.
                        if (Exclude != null && searchResult.Properties.Contains("canonicalName") && Exclude.Contains(searchResult.Properties["canonicalName"][0].ToString()))
                            continue;

                        resultCount++;
                        // The counter is raised before the ID is chosen, so entries skipped for
                        // having no address still count toward the limit. A limit of zero means
                        // no limit, as for the size limit above.
                        if (MaxResults > 0 && resultCount > MaxResults) break;

                        var objectSearchResult = new ObjectSearchResult();
                        // Every entry is assumed to have a name; one without it throws and ends
                        // the whole search.
                        objectSearchResult.DisplayName = searchResult.Properties["name"][0].ToString();
                        switch (_uniqueIdFormat) {
                            case UniqueIdFormat.LoginName:
                                if (!searchResult.Properties.Contains("sAMAccountName"))
                                    continue;
                                objectSearchResult.Id = searchResult.Properties["sAMAccountName"][0].ToString();
                                break;
                            case UniqueIdFormat.ObjectGuid:
                                objectSearchResult.Id = new Guid((byte[])searchResult.Properties["objectGUID"][0]).ToString();
                                break;
                            case UniqueIdFormat.SmtpAddress:
                                // The mail attribute wins; then the primary SMTP address
                                // (upper-case prefix), then any secondary one.
                                if (searchResult.Properties["mail"].Count > 0)
                                    objectSearchResult.Id = searchResult.Properties["mail"][0].ToString();
                                else {
                                    if (searchResult.Properties["proxyAddresses"].Count > 0) {
                                        foreach (var address in searchResult.Properties["proxyAddresses"]) {
                                            if (!address.ToString().StartsWith("SMTP:")) continue;
                                            objectSearchResult.Id = address.ToString().Remove(0, 5);
                                            break;
                                        }

                                        if (string.IsNullOrEmpty(objectSearchResult.Id)) {
                                            foreach (var address in searchResult.Properties["proxyAddresses"]) {
                                                if (!address.ToString().StartsWith("smtp:")) continue;
                                                objectSearchResult.Id = address.ToString().Remove(0, 5);
                                                break;
                                            }
                                        }
                                    }
                                    // An object with no SMTP address is dropped, because it would
                                    // have no usable ID.
                                    if (string.IsNullOrEmpty(objectSearchResult.Id))
                                        continue;
                                }
                                break;
                            case UniqueIdFormat.DomainBackSlashLoginName:
                                if (!searchResult.Properties.Contains("sAMAccountName"))
                                    continue;
                                var loginName = searchResult.Properties["sAMAccountName"][0].ToString();
                                // The domain-qualified name is preferred; the bare login name is
                                // used when none can be built.
                                var domainLoginName = AdFunctions.GetUserSamAccountName(loginName, (byte[])searchResult.Properties["objectSid"][0]);
                                objectSearchResult.Id = string.IsNullOrEmpty(domainLoginName) ? loginName : domainLoginName;
                                break;
                            default:
                                objectSearchResult.Id = searchResult.Properties["distinguishedName"][0].ToString();
                                break;
                        }
                        // A computer also has the class user, so computer wins as soon as it is
                        // seen; otherwise the first class that maps is kept.
                        foreach (string objectType in searchResult.Properties["objectClass"]) {
                            if (objectType == "computer") {
                                objectSearchResult.Type = ObjectClasses.Computer;
                                break;
                            }
                            if (objectSearchResult.Type == ObjectClasses.Unknown)
                                objectSearchResult.Type = objectType.ToObjectClass();
                        }
                        // The canonical name is shown when present, otherwise the ADsPath.
                        if (searchResult.Properties.Contains("canonicalName"))
                            objectSearchResult.AdditionalDisplayInfo = searchResult.Properties["canonicalName"][0].ToString();
                        else
                            objectSearchResult.AdditionalDisplayInfo = searchResult.Path;
                        _resultsBuffer.Add(objectSearchResult);

                        if (addSearchResultsDelegate != null)
                            if (_resultsBuffer.Count >= BufferSize) {
                                addSearchResultsDelegate.Invoke(_resultsBuffer);
                                _resultsBuffer.Clear();
                            }
                    }
                    // Sends the final partial batch, which covers searches that end early or
                    // return fewer than 100.
                    if (addSearchResultsDelegate != null)
                        if (_resultsBuffer.Any()) {
                            addSearchResultsDelegate.Invoke(_resultsBuffer);
                            _resultsBuffer.Clear();
                        }
                }
            } catch (Exception ex) {
                // Any failure is logged and swallowed; the caller cannot tell it apart from a
                // search that found less.
                Logger.Instance.WriteException(ex, "AdSearcher.StartSearch");
            } finally {
                // The flag is reset however the search ends, so a later StopSearch has no effect.
                _isSearching = false;
            }
        }

        /// <summary>
        ///     Stops the TARTE search.
        /// </summary>
        public void StopSearch()
        {
            // Only marks the search as stopped; the running loop notices it at the next entry.
            _isSearching = false;
        }

        #endregion

        #region IObjectSearcher

        /// <summary>
        ///     The search string.
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        ///     Cannonical names to exclude from the search.
        /// </summary>
        public ICollection<string> Exclude { get; set; }

        /// <summary>
        ///     The maximum number of suggestions to return.
        /// </summary>
        public int MaxResults { get; set; }

        /// <summary>
        ///     The domain scope.
        /// </summary>
        public string Scope { get; set; }

        #endregion
    }
}
