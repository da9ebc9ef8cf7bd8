using System;
using System.Collections.Generic;
using System.Linq;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Models.ObjectSearchers;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.MMC.Models;
using LordeTro.Signatures.Common.Classes;

namespace App
{
    /// <summary>
    /// Finds data sources whose names contain the filter text, ignoring case, and hands them to a
    /// callback in batches of up to 100.
    /// </summary>
    class ObjectSearcher : IObjectSearcher
    {
        const int DefaultMaxResults = 100;

        private readonly string _scope;
        
        private AddSearchResultsDelegate _addSearchResultsDelegate;
        
        /// <summary>
        /// Volatile so a StopSearch call from another thread is seen by the loop in StartSearch.
        /// </summary>
        private volatile bool _searchContinue;
        
        private string _filter;
        
        private ICollection<string> _exclude;
        
        private int _maxResults;
        
        private string _scopeName;

        private readonly List<IObjectSearchResult> _pendingResults = new List<IObjectSearchResult>();
       
        private readonly List<IObjectSearchResult> _searchResults = new List<IObjectSearchResult>();
        
        public ObjectSearcher(string scope, string filter = "", int maxResults = DefaultMaxResults)
        {
            _scope = scope;
            // A value of zero or less yields no results, because the first match already exceeds
            // the cap.
            MaxResults = maxResults;
            Filter = filter;
        }

        /// <summary>
        /// Copies each batch out, since the pending list is cleared right after the callback
        /// returns.
        /// </summary>
        private void AddSearchResults(IEnumerable<IObjectSearchResult> results)
        {
            _searchResults.AddRange(results);
        }

        /// <summary>
        /// Runs the search synchronously and returns the collected list. Each call clears the
        /// previous contents.
        /// </summary>
        public IEnumerable<IObjectSearchResult> Search()
        {
            _searchResults.Clear();

            StartSearch(AddSearchResults);

            return _searchResults;
        }

        /// <summary>
        /// Blocks on the registry task with .Result. Errors are logged, not thrown, and the flag is
        /// reset in finally even on an early return.
        /// </summary>
        public void StartSearch(AddSearchResultsDelegate addSearchResultsDelegate)
        {
            _searchContinue = true;

            try
            {
                int resultsCount = 0;

                _pendingResults.Clear();

                _addSearchResultsDelegate = addSearchResultsDelegate;
                
                Dictionary<string, DataSourceUserAttributes> dataSourcesInfo =
                    ConfigurationPointProxy.ClientProxy.GetSignatureDataSourceAndStatus(_scope, true).DataSource;
                
                if (null == dataSourcesInfo || !dataSourcesInfo.Any())
                    return;

                var dataSourceInfo = dataSourcesInfo.Where(MatchesFilter);

                foreach (var dataSource in dataSourceInfo)
                {
                    // Counting before the cap check means that with a cap of 100 the 101st match
                    // ends the loop unadded.
                    resultsCount++;
                    if (resultsCount > MaxResults)
                    {
                        break;
                    }

                    var searchResult = new ObjectSearchResult();
                    searchResult.ClassType = ObjectClasses.User;

                    searchResult.SetObjectName(dataSource.Key);
                    
                    searchResult.SetFullName(dataSource.Key);

                    IObjectSearchResult result = searchResult;
                    
                    _pendingResults.Add(result);

                    // A stop keeps the item just added in the pending list but never delivers it,
                    // and the final flush is skipped too.
                    if (!_searchContinue)
                        break;

                    // Without a callback, matches just pile up in the pending list and are never
                    // handed out.
                    if (_addSearchResultsDelegate == null)
                        continue;

                    // Delivers every 100 items. For example, 250 matches arrive as 100, 100, then
                    // 50 in the final flush.
                    if (_pendingResults.Count < 100) continue;

                    _addSearchResultsDelegate(_pendingResults);
                    _pendingResults.Clear();
                }

                if (!_searchContinue)
                    return;

                if (_addSearchResultsDelegate == null ||
                    !System.Linq.Enumerable.Any(_pendingResults))
                    return;

                _addSearchResultsDelegate(_pendingResults);
                _pendingResults.Clear();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, Messages.SearchError);
            }
            finally
            {
                _searchContinue = false;
            }
        }

        public void StopSearch()
        {
            _searchContinue = false;
        }

        public string Filter
        {
            get { return _filter; }
            set { _filter = value; }
        }

        public ICollection<string> Exclude
        {
            get { return _exclude; }
            set { _exclude = value; }
        }

        public int MaxResults
        {
            get { return _maxResults; }
            set { _maxResults = value; }
        }

        public string Scope
        {
            get { return _scopeName; }
            set { _scopeName = value; }
        }

        private bool MatchesFilter(KeyValuePair<string, DataSourceUserAttributes> dataSource)
        {
            // A null Filter throws here, and the exception is caught and logged by StartSearch. An
            // empty filter matches every name.
            return dataSource.Key.ToLower().Contains(Filter.ToLower());
        }        
    }
}
