/*
 * Searches Active Directory for objects whose name matches a pattern and streams them to a
 * callback in batches. The constructors pick an LDAP filter template that holds a {0} slot for the
 * name pattern, built from recipient types, a common object type or a raw string, and
 * AddLdapFilter can narrow it before a search. StartSearch turns Scope into an LDAP or global
 * catalog path, forces a bind, runs a paged subtree search and builds one result per entry with an
 * Id in the chosen UniqueIdFormat. Search collects every batch into one list; StopSearch clears a
 * flag the loop checks before each entry.
 */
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
    public class ActiveDirectorySearcher : IObjectSearcher
    {
        /// <summary>
        /// Each value has a filter template in FilterByCommonType, used by the CommonObjectTypes
        /// constructor.
        /// </summary>
        public enum CommonObjectTypes
        {
            UsersGroups,
            UsersGroupsComputers,
            UsersContacts,
            Recipients,
            UsersGroupsMailEnabled,
            Containers,
            MailGroups
        }

        /// <summary>
        /// A Scope starting with this prefix is used as the search root unchanged; otherwise
        /// StartSearch builds the path from a dotted domain name.
        /// </summary>
        public const string LDAP_PREFIX = "LDAP://";
        /// <summary>
        /// Prefix used when the search covers the whole forest through the global catalog.
        /// </summary>
        public const string GC_PREFIX = "GC://";

        //LDAP dialect reference: http://msdn.microsoft.com/en-us/library/aa746475.aspx
        public const string LDAP_FILTER_RECIPIENTS = "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group)(objectClass=contact))(proxyAddresses=*)(name={0}))";
        /// <summary>
        /// Every filter template carries {0}, which StartSearch fills with the escaped,
        /// wildcard-wrapped name pattern before handing it to the searcher.
        /// </summary>
        public const string LDAP_FILTER_USERS_GROUPS = "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group))(name={0}))";
        public const string LDAP_FILTER_USERS_CONTACTS = "(&(|(&(objectCategory=person)(objectClass=user))(objectClass=contact))(proxyAddresses=*)(name={0}))";
        public const string LDAP_FILTER_USERS_GROUPS_MAILENABLED = "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group))(proxyAddresses=*)(name={0}))";
        public const string LDAP_FILTER_GROUPS = "(&(objectClass=group)(proxyAddresses=*)(name={0}))";
        public const string LDAP_FILTER_CONTAINERS = "(&(|(objectCategory=organizationalUnit)(objectCategory=domainDNS))(name={0}))";
        /// <summary>
        /// "(FILTER)" is replaced by the concatenated clauses from FilterByType, so they become the
        /// branches of the OR, e.g. MailUniversalDistributionGroup alone gives
        /// (&amp;(|(msExchRecipientDisplayType=1))(proxyAddresses=*)(name={0})).
        /// </summary>
        public const string LDAP_FILTER_BY_TYPES = "(&(|(FILTER))(proxyAddresses=*)(name={0}))";
        /// <summary>
        /// {0} appears three times and string.Format fills each one, so the pattern is matched
        /// against name, sAMAccountName or mailNickname.
        /// </summary>
        public const string LDAP_FILTER_MAILBOX = "(&(&(objectCategory=person)(objectClass=user))(proxyAddresses=*)(homeMDB=*)(|(name={0})(sAMAccountName={0})(mailNickname={0})))";
        /// <summary>
        /// Leaves out objects whose groupType equals exactly 2, 4 or 8, and keeps users, groups and
        /// foreign security principals matched by mail nickname, name or login name.
        /// </summary>
        public const string LDAP_FILTER_PERMISSIONS = "(&(|(mailNickname={0})(name={0})(sAMAccountName={0}))(!groupType=2)(!groupType=4)(!groupType=8)(|(&(objectCategory=person)(objectClass=user))(objectCategory=group)(objectCategory=foreignSecurityPrincipal)))";
        //No wildcards with memberof
        public const string LDAP_FILTER_MEMBERS = "(&(objectClass=*)(memberOf={0}))";
        /// <summary>
        /// One OR-branch clause per recipient type; the RecipientType constructor appends the
        /// clauses in the order the types are given and skips types without an entry.
        /// </summary>
        public static readonly Dictionary<RecipientType, string> FilterByType = new Dictionary<RecipientType, string>
        {
            { RecipientType.UserMailbox, "(|(msExchRecipientDisplayType=1073741824)(msExchRecipientDisplayType=7)(msExchRecipientDisplayType=8))" },
            { RecipientType.MailUser, "(&(objectClass=user)(msExchRecipientDisplayType=6))" },
            { RecipientType.MailContact, "(&(objectClass=contact)(msExchRecipientDisplayType=6))" },
            { RecipientType.MailUniversalDistributionGroup, "(msExchRecipientDisplayType=1)" },
            { RecipientType.MailUniversalSecurityGroup, "(msExchRecipientDisplayType=1073741833)" },
            { RecipientType.DynamicDistributionGroup, "(msExchRecipientDisplayType=3)" }
        };

        /// <summary>
        /// Templates chosen by the CommonObjectTypes constructor; each still holds the {0} slot for
        /// the name pattern.
        /// </summary>
        private static readonly Dictionary<CommonObjectTypes, string> FilterByCommonType = new Dictionary<CommonObjectTypes, string>
        {
            { CommonObjectTypes.UsersGroups, "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group))(name={0}))" },
            { CommonObjectTypes.UsersGroupsComputers, "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group)(objectCategory=computer))(name={0}))" },
            { CommonObjectTypes.Recipients, "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group)(objectClass=contact))(proxyAddresses=*)(name={0}))" },
            { CommonObjectTypes.UsersGroupsMailEnabled, "(&(|(&(objectCategory=person)(objectClass=user))(objectCategory=group))(proxyAddresses=*)(name={0}))" },
            { CommonObjectTypes.UsersContacts, "(&(|(&(objectCategory=person)(objectClass=user))(objectClass=contact))(proxyAddresses=*)(name={0}))" },
            { CommonObjectTypes.Containers, "(&(|(objectCategory=organizationalUnit)(objectCategory=domainDNS))(name={0}))" },
            { CommonObjectTypes.MailGroups, "(&(objectClass=group)(proxyAddresses=*)(name={0}))" }
        };

        /// <summary>
        /// Used both as the LDAP page size and as the number of results gathered before each
        /// delegate call.
        /// </summary>
        private const int BufferSize = 100;

        /// <summary>
        /// Results built but not yet passed to the delegate; cleared at the start of each search
        /// and after each delivery.
        /// </summary>
        private readonly List<IObjectSearchResult> _resultsBuffer = new List<IObjectSearchResult>();

        private readonly UniqueIdFormat _uniqueIdFormat;
        /// <summary>
        /// Set when a search starts and cleared by StopSearch or when the search ends; the result
        /// loop stops at the next entry once it is false.
        /// </summary>
        private bool _isSearching;

        /// <summary>
        /// Filter template fed to string.Format at search time, so any braces other than {0} in it
        /// make the format call throw.
        /// </summary>
        private string _ldapFilter;

        /// <summary>
        /// List that Search fills and returns; the same list object is cleared by the next Search
        /// call.
        /// </summary>
        private readonly List<IObjectSearchResult> _searchResults = new List<IObjectSearchResult>();

        /// <summary>
        /// Takes the filter template as given; a template without {0} ignores the Filter text
        /// entirely.
        /// </summary>
        [Obsolete("Please use the other, RecipientTypes based constructor instead.")]
        public ActiveDirectorySearcher(UniqueIdFormat uniqueIdFormat = UniqueIdFormat.DistinguishedName, string ldapFilter = LDAP_FILTER_USERS_GROUPS, string initialFilter = "", int maxResults = 1000, string scope = "")
        {
            _uniqueIdFormat = uniqueIdFormat;
            _ldapFilter = ldapFilter;
            MaxResults = maxResults;
            Filter = initialFilter ?? string.Empty;
            Exclude = new Collection<string>();
            Scope = scope;
        }

        /// <summary>
        /// Builds the filter from the recipient types, e.g. UserMailbox and MailContact give an OR
        /// of both clauses, further limited to mail-enabled objects whose name matches.
        /// </summary>
        public ActiveDirectorySearcher(UniqueIdFormat uniqueIdFormat, IEnumerable<RecipientType> recipientTypes, string initialFilter = "", int maxResults = 1000, string scope = "")
        {
            var ldapFilter = string.Empty;
            // An empty sequence falls back to the users-and-groups template rather than an empty
            // OR.
            if (recipientTypes.Any())
            {
                foreach (var recipientType in recipientTypes)
                {
                    if (FilterByType.ContainsKey(recipientType))
                        ldapFilter += FilterByType[recipientType];
                }

                ldapFilter = LDAP_FILTER_BY_TYPES.Replace("(FILTER)", ldapFilter);
            }
            else
            {
                ldapFilter = LDAP_FILTER_USERS_GROUPS;
            }

            _uniqueIdFormat = uniqueIdFormat;
            _ldapFilter = ldapFilter;
            MaxResults = maxResults;
            Filter = initialFilter ?? string.Empty;
            Exclude = new Collection<string>();
            Scope = scope;
        }

        /// <summary>
        /// Uses the template for the given common type, or the users-and-groups template for a
        /// value that has no entry.
        /// </summary>
        public ActiveDirectorySearcher(UniqueIdFormat uniqueIdFormat, CommonObjectTypes objectTypes, string initialFilter = "", int maxResults = 1000, string scope = "")
        {
            var ldapFilter = string.Empty;
            if (FilterByCommonType.ContainsKey(objectTypes))
            {
                ldapFilter = FilterByCommonType[objectTypes];
            }
            else
            {
                ldapFilter = LDAP_FILTER_USERS_GROUPS;
            }

            _uniqueIdFormat = uniqueIdFormat;
            _ldapFilter = ldapFilter;
            MaxResults = maxResults;
            Filter = initialFilter ?? string.Empty;
            Exclude = new Collection<string>();
            Scope = scope;
        }

        /// <summary>
        /// Delegate used by Search; AddRange copies the items, so clearing _resultsBuffer after
        /// each delivery does not remove them from this list.
        /// </summary>
        private void AddSearchResults(IEnumerable<IObjectSearchResult> searchResults)
        {
            _searchResults.AddRange(searchResults);
        }

        /// <summary>
        /// May be called repeatedly before a search; the latest filter is placed first, and any {0}
        /// inside it also receives the name pattern.
        /// </summary>
        public void AddLdapFilter(string ldapFilter)
        {
            // Wraps the current filter in an AND with the new one (both whole filters in
            // parentheses), so each call narrows the search further; the {0} placeholder stays
            // inside for the name.
            _ldapFilter = string.Format("(&{0}{1})", ldapFilter, _ldapFilter);
        }

        /// <summary>
        /// Backslash is escaped first so the backslashes added for the other characters are not
        /// escaped twice, e.g. "a(b" becomes "a\28b"; '*' is left alone, so an asterisk typed in
        /// Filter still acts as a wildcard.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            return value.Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00");
        }

        #region IObjectSearcher Members

        public string Filter { get; set; }
        public ICollection<string> Exclude { get; set; }
        public int MaxResults { get; set; }
        public string Scope { get; set; }
        /// <summary>
        /// Runs the search synchronously on the calling thread and returns every delivered result
        /// at once.
        /// </summary>
        public IEnumerable<IObjectSearchResult> Search()
        {
            _searchResults.Clear();
            StartSearch(AddSearchResults);
            return _searchResults;
        }

        /// <summary>
        /// Exceptions are logged and not rethrown, so a failed search ends with whatever batches
        /// were already delivered.
        /// </summary>
        public void StartSearch(AddSearchResultsDelegate addSearchResultsDelegate)
        {
            _isSearching = true;

            try
            {

                var count = 0;
                _resultsBuffer.Clear();

                //Before .NET 4.5, Rename-Object via PowerShell didn't work on renaming for NEW domain referal (ldap:// wins)
                var scopeToUse = string.Empty;
                // Working scope name for this call; it is swapped for the forest name without
                // touching Scope.
                var scopeName = Scope;
                if (Scope != null && Scope.StartsWith(LDAP_PREFIX))
                    scopeToUse = Scope;
                else
                {
                    // An empty or entire-directory scope is replaced by the current forest name
                    // and searched via the global catalog, for this call only; Scope keeps its
                    // value.
                    if (Scope == Resources.ENTIRE_DIRECTORY || string.IsNullOrEmpty(Scope))
                    {
                        //Search the entire forest we are comnnected to
                        scopeName = Forest.GetCurrentForest().Name;

                        scopeToUse = GC_PREFIX;
                    }
                    else
                    {
                        scopeToUse = LDAP_PREFIX;
                    }

                    foreach (var dnPart in scopeName.Split('.'))
                    {
                        scopeToUse = scopeToUse + @"DC=" + dnPart + ",";
                    }
                    // Removes the comma left after the last DC part.
                    scopeToUse = scopeToUse.TrimEnd(',');
                }

                var directoryEntry = new DirectoryEntry(scopeToUse);
                try
                {
                    var nativeObject = directoryEntry.NativeObject; //required, causes an exception almost immediately if due to remote host we can't connect
                }
                catch (Exception ex)
                {
                    // On a failed bind the search ends without any delegate call, so Search
                    // returns an empty list.
                    Logger.Instance.WriteToLogFile(
                        string.Format(
                            "Could not read information from domain controller {0}, error: {1}",
                            scopeToUse, ex.Message),
                        EventSeverity.Error
                        );
                    _isSearching = false;
                    return;
                }

                // Normalises a null Scope to empty; this is the only place the search writes to
                // Scope.
                if (string.IsNullOrEmpty(Scope)) Scope = string.Empty;
                // The scope name is never empty by this point, so the entry built above is always used.
                using (var directorySearcher = string.IsNullOrEmpty(scopeName) ? new DirectorySearcher() : new DirectorySearcher(directoryEntry))
                {
                    // An empty Filter gives "*", which matches any name; "smi" gives "*smi*", so
                    // the name only has to contain the text.
                    var filterString = string.IsNullOrEmpty(Filter) ? "*" : "*" + EscapeLdapFilterValue(Filter) + "*";
                    directorySearcher.SearchScope = SearchScope.Subtree;
                    directorySearcher.Filter = string.Format(_ldapFilter, filterString);
                    // The server limit and the page size both apply; the loop below also counts
                    // results itself.
                    directorySearcher.SizeLimit = MaxResults;
                    directorySearcher.PageSize = BufferSize;
                    // Very important to set, else in a very big forest, you can get "A local error has occurred." with zero results
                    // sizeLimit is unreliable if pagesize is equal or less!
                    directorySearcher.PropertiesToLoad.Clear();
                    // Only the attributes needed for the Id, type and display info are requested;
                    // canonicalName is also what Exclude is compared against.
                    directorySearcher.PropertiesToLoad.Add("name");
                    directorySearcher.PropertiesToLoad.Add("objectClass");
                    directorySearcher.PropertiesToLoad.Add("canonicalName");
                    directorySearcher.PropertiesToLoad.Add("sAMAccountName");
                    if (_uniqueIdFormat == UniqueIdFormat.ObjectGuid)
                        directorySearcher.PropertiesToLoad.Add("objectGUID");
                    if (_uniqueIdFormat == UniqueIdFormat.SmtpAddress)
                    {
                        directorySearcher.PropertiesToLoad.Add("mail");
                        directorySearcher.PropertiesToLoad.Add("proxyAddresses");
                    }
                    if (_uniqueIdFormat == UniqueIdFormat.DomainBackSlashLoginName)
                        directorySearcher.PropertiesToLoad.Add("objectSid");
                    directorySearcher.PropertiesToLoad.Add("distinguishedName");

                    // Results are read page by page as the loop enumerates them, not all at once.
                    var searchResults = directorySearcher.FindAll();

                    foreach (SearchResult adresult in searchResults)
                    {
                        // StopSearch takes effect here, between entries, and never interrupts an
                        // entry half-built.
                        if (!_isSearching)
                        {
                            break;
                        }
                        // Objects whose canonical name is in Exclude are skipped and not counted.
                        if (Exclude != null && adresult.Properties.Contains("canonicalName") && Exclude.Contains(adresult.Properties["canonicalName"][0].ToString()))
                            continue;
                        // The count is taken before the Id checks below, so an entry later dropped
                        // for lacking a login name or address still uses up a slot.
                        count++;
                        // Counting here enforces MaxResults even if the server returns more than
                        // SizeLimit; zero means no limit, as for SizeLimit.
                        if (MaxResults > 0 && count > MaxResults)
                        {
                            break;
                        }

                        // The name attribute is always requested, so every returned entry has a
                        // display name.
                        var result = new ObjectSearchResult {DisplayName = adresult.Properties["name"][0].ToString()};


                        // A continue inside this switch moves on to the next search result and
                        // discards the partly built one.
                        switch (_uniqueIdFormat)
                        {
                            case UniqueIdFormat.LoginName:
                                // Entries without a login name, such as containers, are dropped in
                                // this format.
                                if (!adresult.Properties.Contains("sAMAccountName")) continue;
                                result.Id = adresult.Properties["sAMAccountName"][0].ToString();
                                break;
                            case UniqueIdFormat.ObjectGuid:
                                // Converts the binary objectGUID attribute into its standard
                                // string form.
                                result.Id = new Guid((byte[]) adresult.Properties["objectGUID"][0]).ToString();
                                break;
                            case UniqueIdFormat.SmtpAddress:
                                // Prefers the mail attribute, then the primary "SMTP:" proxy
                                // address, then the first secondary "smtp:" one, e.g. ["smtp:b@x",
                                // "SMTP:a@x"] yields "a@x"; Remove(0, 5) strips the prefix.
                                if (adresult.Properties["mail"].Count > 0)
                                    result.Id = adresult.Properties["mail"][0].ToString();
                                else
                                {

                                    if (adresult.Properties["proxyAddresses"].Count > 0)
                                    {
                                        foreach (var mail in adresult.Properties["proxyAddresses"])
                                        {
                                            if (!mail.ToString().StartsWith("SMTP:")) continue;
                                            result.Id = mail.ToString().Remove(0, 5);
                                            break;
                                        }

                                        if (String.IsNullOrEmpty(result.Id))
                                            foreach (var mail in adresult.Properties["proxyAddresses"])
                                            {
                                                if (!mail.ToString().StartsWith("smtp:")) continue;
                                                result.Id = mail.ToString().Remove(0, 5);
                                                break;
                                            }
                                    }

                                    // An entry with no usable address gets no Id and is dropped.
                                    if (string.IsNullOrEmpty(result.Id)) continue;
                                }

                                break;
                            case UniqueIdFormat.DomainBackSlashLoginName:
                                {
                                    if (!adresult.Properties.Contains("sAMAccountName")) continue;
                                    var loginName = adresult.Properties["sAMAccountName"][0].ToString();
                                    // Passes the login name and the binary objectSid to
                                    // AdFunctions.GetUserSamAccountName and keeps the plain login
                                    // name when that returns null or empty.
                                    var domainLoginName = AdFunctions.GetUserSamAccountName(loginName,
                                        (byte[]) adresult.Properties["objectSid"][0]);
                                    result.Id = string.IsNullOrEmpty(domainLoginName) ? loginName : domainLoginName;
                                }
                                break;
                            default:
                                // DistinguishedName and any format without its own case use the
                                // distinguished name as the Id.
                                result.Id = adresult.Properties["distinguishedName"][0].ToString();
                                break;
                        }
                        // Type keeps the first class that ToObjectClass maps to something other
                        // than INVALID, but a "computer" class overrides whatever was picked,
                        // because computer entries also carry the user classes.
                        foreach (string objClass in adresult.Properties["objectClass"])
                        {
                            if (objClass == "computer")
                            {
                                result.Type =
                                    ObjectClasses.Computer;
                                break;
                            }
                            if (result.Type == ObjectClasses.INVALID)
                            {
                                result.Type = objClass.ToObjectClass();
                            }
                        }
                        // Shows the canonical name when present, otherwise the ADsPath of the
                        // entry.
                        if (adresult.Properties.Contains("canonicalName"))
                            result.AdditionalDisplayInfo = adresult.Properties["canonicalName"][0].ToString();
                        else
                            result.AdditionalDisplayInfo = adresult.Path;
                        _resultsBuffer.Add(result);

                        if (addSearchResultsDelegate != null)
                        {
                            // The same list is handed over and then cleared, so a receiver must
                            // copy the items before returning, as AddSearchResults does.
                            if (_resultsBuffer.Count >= BufferSize)
                            {
                                addSearchResultsDelegate(_resultsBuffer);
                                _resultsBuffer.Clear();
                            }
                        }
                    }

                    // Delivers the last, partial batch; with a null delegate results are built but
                    // never delivered.
                    if (addSearchResultsDelegate != null && _resultsBuffer.Any())
                    {
                        addSearchResultsDelegate(_resultsBuffer);
                        _resultsBuffer.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "AdSearcher.StartSearch");
            }
            finally
            {
                // Resets the flag whether the search finished, was stopped or failed.
                _isSearching = false;
            }
        }

        /// <summary>
        /// Only changes a flag, so the search stops at its next entry; it can be called from
        /// another thread or from inside the delegate.
        /// </summary>
        public void StopSearch()
        {
            _isSearching = false;
        }

        #endregion
    }
}
