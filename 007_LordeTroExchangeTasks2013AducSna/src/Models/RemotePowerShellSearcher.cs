/*
 * Searches Exchange recipients and similar objects through an IRemotePowerShellService proxy,
 * turning PowerShell output into IObjectSearchResult entries. StartSearch subscribes to the proxy,
 * starts an asynchronous cmdlet or script run, then blocks its thread in a polling loop. The loop
 * ends when the search flag is cleared by PowershellDataEnd, StopSearch or a failure in
 * PowershellDataReady. PowershellDataReady converts each batch, applies the name exclusions, text
 * filter and recipient types, and passes the buffer to the delegate given to StartSearch. Search
 * wraps this in a blocking call that collects every batch into one list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using LordeTro.ExchangeTasks2013.AducSnapin.Interfaces;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Models;
using LordeTro.Shared.Domain.Models.ObjectSearchers;
using LordeTro.Shared.Domain.PowerShell;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.ExchangeTasks2013.AducSnapin.Models
{
    public class RemotePowerShellSearcher : IObjectSearcher
    {
        /// <summary>
        /// Cleared by PowershellDataEnd, by StopSearch or by an exception while converting.
        /// StartSearch waits on it, and PowershellDataReady stops converting once it is false.
        /// </summary>
        private bool _isSearching;
        /// <summary>
        /// Only one mode is set. The cmdlet constructor leaves _searchCommand empty, which
        /// StartSearch treats as cmdlet mode, and the command constructor sets _searchCmdlet to
        /// null.
        /// </summary>
        private readonly CmdletCommand _searchCmdlet;
        private readonly string _searchCommand;
        /// <summary>
        /// Collects every batch for Search. The same list object is returned, and the next Search
        /// clears it.
        /// </summary>
        private readonly List<IObjectSearchResult> _searchResults = new List<IObjectSearchResult>();
        /// <summary>
        /// The batch that PowershellDataReady is building; it is handed to the delegate and cleared
        /// after each batch.
        /// </summary>
        private readonly List<IObjectSearchResult> _resultsBuffer = new List<IObjectSearchResult>();
        private readonly IRemotePowerShellService _proxy;
        private AddSearchResultsDelegate _addSearchResultsDelegate;
        private readonly IEnumerable<RecipientType> _recipientTypes;

        /// <summary>
        /// Gets the result collection for searching filter
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IObjectSearchResult> Search()
        {
            // Clearing first makes each Search return only its own results. StartSearch blocks, so
            // the list is complete when it is returned.
            _searchResults.Clear();
            StartSearch(AddSearchResults);

            return _searchResults;
        }

        /// <summary>
        /// asynchronously adds new objects for search results in batches 
        /// </summary>
        public void StartSearch(AddSearchResultsDelegate addSearchResultsDelegate)
        {
            _isSearching = true;
            try
            {
                _resultsBuffer.Clear();
                _addSearchResultsDelegate = addSearchResultsDelegate;

                if (string.IsNullOrEmpty(_searchCommand))
                {
                    // MaxResults is applied only when the cmdlet already has a ResultSize
                    // parameter; script searches get no limit from here.
                    if (_searchCmdlet.CmdletParameters.ContainsKey("ResultSize"))
                    {
                        _searchCmdlet.CmdletParameters["ResultSize"].CmdletParameterValue = MaxResults;
                    }
                    // Subscribing before the run starts lets this searcher be registered before
                    // the first batch is pushed.
                    _proxy.Subscribe();
                    _proxy.RunCmdletAsync(_searchCmdlet, true);
                }
                else
                {
                    _proxy.Subscribe();
                    _proxy.RunCommandAsync(_searchCommand, true);
                }

                // Polls every 25 ms. The loop ends only when the flag is cleared elsewhere.
                while (_isSearching)
                {
                    Thread.Sleep(25);
                }
                // Errors are read after the run and are only logged, one per line, not returned to
                // the caller.
                var error = _proxy.GetErrors();
                if (error != null)
                {
                    var errorString = "";
                    foreach (var item in error)
                    {
                        errorString += item + Environment.NewLine;    
                    }
                    Logger.Instance.WriteToLogFile(errorString, EventSeverity.Error);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "RemotePowerShellSearcher.StartSearch");
            }
            finally
            {
                // Clears the flag and unsubscribes even when starting the run throws.
                _isSearching = false;
                _proxy.Unsubscribe();
            }
        }

        /// <summary>
        /// Stops asynchronous search
        /// </summary>
        public void StopSearch()
        {
            // Only clears the flag. The loop in StartSearch then exits within about 25 ms and
            // unsubscribes.
            _isSearching = false;
        }

        #region Properties
        /// <summary>
        /// Gets or sets the string filter for search
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Gets or sets the collection of the excluded names
        /// </summary>
        public ICollection<string> Exclude { get; set; }

        /// <summary>
        /// Gets or sets the maximum results to return
        /// </summary>
        public int MaxResults { get; set; }

        /// <summary>
        /// Gets or sets the search scope
        /// </summary>
        public string Scope { get; set; }

        #endregion

        /// <summary>
        /// Shared setup: stores the proxy and the accepted recipient types, and copies the
        /// exclusions into a new Collection so later changes to the caller's StringCollection do
        /// not affect this search. A null recipientTypes accepts every type.
        /// </summary>
        private RemotePowerShellSearcher(
            IRemotePowerShellService proxy,
            IEnumerable<RecipientType> recipientTypes,
            string initialFilter = "",
            int maxResults = 1000,
            System.Collections.Specialized.StringCollection exclude = null)
        {
            _proxy = proxy;
            _recipientTypes = recipientTypes;
            MaxResults = maxResults;
            Filter = initialFilter;

            Exclude = new Collection<string>();
            if (exclude != null)
            {
                foreach (var s in exclude)
                {
                    Exclude.Add(s);
                }
            }
        }

        /// <summary>
        /// Initializes new instance of the class
        /// </summary>
        /// <param name="searchCmdlet">custom cmdlet instance for search operation</param>
        /// <param name="proxy">PowerShell service proxy</param>
        /// <param name="recipientTypes">string representation of the acceptable recipients types</param>
        /// <param name="initialFilter">initial filter string</param>
        /// <param name="maxResults">maximum results to show in search result CommandPaneView. Must be great 0</param>
        /// <param name="exclude">names to exlude from search results</param>
        public RemotePowerShellSearcher(
            CmdletCommand searchCmdlet,
            IRemotePowerShellService proxy,
            IEnumerable<RecipientType> recipientTypes,
            string initialFilter = "",
            int maxResults = 1000,
            System.Collections.Specialized.StringCollection exclude = null)
            : this(proxy, recipientTypes, initialFilter, maxResults, exclude)
        {
            // Leaving the command empty is what marks cmdlet mode in StartSearch.
            _searchCmdlet = searchCmdlet;
            _searchCommand = string.Empty;
        }

        /// <summary>
        /// Initializes new instance of the class
        /// </summary>
        /// <param name="searchCommand">custom cmdlet instance for search operation</param>
        /// <param name="proxy">PowerShell service proxy</param>
        /// <param name="recipientTypes">string representation of the acceptable recipients types</param>
        /// <param name="initialFilter">initial filter string</param>
        /// <param name="maxResults">maximum results to show in search result CommandPaneView. Must be great 0</param>
        /// <param name="exclude">names to exlude from search results</param>
        public RemotePowerShellSearcher(
            string searchCommand,
            IRemotePowerShellService proxy,
            IEnumerable<RecipientType> recipientTypes,
            string initialFilter = "",
            int maxResults = 1000,
            System.Collections.Specialized.StringCollection exclude = null)
            : this(proxy, recipientTypes, initialFilter, maxResults, exclude)
        {
            // With no cmdlet, every result goes through the generic branch in PowershellDataReady.
            _searchCommand = searchCommand;
            _searchCmdlet = null;
        }

        #region Callbacks

        public void PowershellDataReady(IEnumerable<PsObj> result)
        {
            // A null batch is ignored and does not end the search.
            if (result == null) return;

            try
            {
                foreach (var emsObj in result)
                {
                    // Once the search is stopped, the rest of this batch and anything already
                    // buffered are not delivered; the buffer is cleared at the next StartSearch.
                    if (!_isSearching)
                    {
                        return;
                    }

                    IObjectSearchResult searchResult = null;
                    // Mailbox permission rows skip the exclusion, filter and type checks, and
                    // become User results built from Identity and User.
                    if (_searchCmdlet != null && _searchCmdlet.CmdletName == "Get-MailboxPermission")
                    {
                        var userName = emsObj["User"] ?? string.Empty;
                        var identity = emsObj["Identity"] ?? string.Empty;
                        searchResult = new ObjectSearchResult(
                            ObjectClasses.User,
                            identity,
                            userName);
                    }
                    else if (_searchCmdlet != null && 
                        (_searchCmdlet.CmdletName == "Get-UserPrincipalNamesSuffix" || 
                            _searchCmdlet.CmdletName == "Get-AcceptedDomain"))
                    {
                        // Suffix and accepted-domain results use the object's string form for both
                        // values and are not filtered either.
                        searchResult = new ObjectSearchResult(
                            ObjectClasses.Unknown,
                            emsObj.ToString(),
                            emsObj.ToString());
                    }
                    else
                    {
                        var name = emsObj["name"] ?? string.Empty;

                        // Exclusion is an exact, case-sensitive match on the name.
                        if (Exclude.Contains(name)) continue;

                        // Asterisks are removed and the rest is used as a case-insensitive regular
                        // expression that may match anywhere in the name. For example, the filter
                        // "jo*" becomes "jo" and keeps both "John" and "Major"; other regex
                        // characters keep their meaning.
                        if (!string.IsNullOrEmpty(Filter) && !Regex.IsMatch(name, Filter.Replace("*", ""), RegexOptions.IgnoreCase))
                        {
                            continue;
                        }

                        var rcptType = RecipientType.Unknown;
                        // Only objects that have a RecipientType are checked against
                        // _recipientTypes; objects without one pass through as Unknown.
                        if (emsObj["RecipientType"] != null)
                        {
                            rcptType = emsObj["RecipientType"].ToRecipientType();

                            if (_recipientTypes != null && !_recipientTypes.Contains(rcptType))
                            {
                                continue;
                            }
                        }

                        var objectClass = ObjectClasses.Unknown;
                        // The class comes from the recipient type's mapping, then from the raw
                        // string if that gives Unknown. Objects with no recipient type are classed
                        // by a type name ending in Policy or OrganizationalUnit, the latter split
                        // by a Type of "Domain". Anything else stays Unknown.
                        if (rcptType != RecipientType.Unknown)
                        {
                            objectClass = emsObj["RecipientType"].ToRecipientType().ToObjectClass();
                            if (objectClass == ObjectClasses.Unknown)
                            {
                                objectClass = emsObj["RecipientType"].ToObjectClass();
                            }
                        }
                        else if (emsObj.TypeNames.Any(s => s.EndsWith("Policy")))
                        {
                            objectClass = ObjectClasses.Policy;
                        }
                        else if (emsObj.TypeNames.Any(s => s.EndsWith("OrganizationalUnit")))
                        {
                            if (emsObj["Type"] == "Domain")
                            {
                                objectClass = ObjectClasses.Domain;
                            }
                            else
                            {
                                objectClass = ObjectClasses.OrganizationUnit;
                            }
                        }

                        // A missing Guid or Identity becomes an empty string rather than null.
                        var guid = emsObj["Guid"] ?? string.Empty;
                        var identity = emsObj["Identity"] ?? string.Empty;
                        searchResult = new ObjectSearchResult(
                            objectClass,
                            guid,
                            name,
                            identity);
                    }

                    if (searchResult != null)
                    {
                        _resultsBuffer.Add(searchResult);
                    }
                }

                // Each non-empty batch goes to the delegate at once and the buffer is then reused.
                // With no delegate, the buffer keeps growing until the next StartSearch.
                if (_addSearchResultsDelegate != null && _resultsBuffer.Any())
                {
                    _addSearchResultsDelegate(_resultsBuffer);
                    _resultsBuffer.Clear();
                }
            }
            catch (Exception ex)
            {
                // A conversion error ends the search, which lets the StartSearch loop exit.
                Logger.Instance.WriteException(ex, "RemotePowerShellSearcher:OnDataReady");
                _isSearching = false;
            }
        }

        public void PowershellDataEnd()
        {
            // Marks the end of the run, so StartSearch's loop exits and logs any errors.
            _isSearching = false;
        }

        void AddSearchResults(IEnumerable<IObjectSearchResult> searchResults)
        {
            // Delegate used by Search. AddRange copies the items into _searchResults, which
            // matters because the buffer passed in is cleared right after.
            _searchResults.AddRange(searchResults);
        }

        #endregion
    }
}
