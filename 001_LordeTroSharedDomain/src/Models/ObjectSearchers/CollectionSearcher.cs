using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Properties;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.Shared.Domain.Models.ObjectSearchers
{
    /// <summary>
    ///     A search engine for collections
    /// </summary>
    public class CollectionSearcher : IObjectSearcher
    {
        /// <summary>
        ///     The buffer size
        /// </summary>
        private const int BufferSize = 10;

        /// <summary>
        ///     The source collection
        /// </summary>
        private readonly IEnumerable<IObjectSearchResult> _sourceCollection;

        /// <summary>
        ///     Indicates whether a search is in progress
        /// </summary>
        private bool _isSearching;

        /// <summary>
        ///     The results buffer.
        /// </summary>
        private readonly List<IObjectSearchResult> _resultsBuffer = new List<IObjectSearchResult>();

        /// <summary>
        ///     The search results buffer.
        /// </summary>
        private readonly List<IObjectSearchResult> _searchResults = new List<IObjectSearchResult>();

        /// <summary>
        ///     Constructor.
        /// </summary>
        /// <param name="sourceCollection">the source collection</param>
        /// <param name="initialFilter">the initial filter</param>
        /// <param name="maxResults">the maximum amount of results to return</param>
        public CollectionSearcher(IEnumerable<IObjectSearchResult> sourceCollection, string initialFilter = "", int maxResults = 1000)
        {
            // The collection is stored by reference and enumerated anew on every search.
            _sourceCollection = sourceCollection;
            MaxResults = maxResults;
            // A null filter is turned into an empty one, which matches everything.
            Filter = initialFilter ?? "";
            Exclude = new Collection<string>();
        }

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
        ///     Performs a search.
        /// </summary>
        /// <returns>Returns the suggestions found by the search</returns>
        public IEnumerable<IObjectSearchResult> Search()
        {
            // Earlier results are cleared; the same list instance is returned every time.
            _searchResults.Clear();
            StartSearch(AddSearchResults);
            return _searchResults;
        }

        /// <summary>
        ///     Starts a search
        /// </summary>
        /// <param name="addSearchResultsDelegate">the delegate to call when results are found</param>
        public void StartSearch(AddSearchResultsDelegate addSearchResultsDelegate)
        {
            // StopSearch clears this flag to end the loop between items.
            _isSearching = true;

            try {
                int resultCount = 0;
                _resultsBuffer.Clear();

                // Items are visited in the source's order, and the first MaxResults matches are
                // returned.
                foreach (var sourceObject in _sourceCollection) {
                    // The stop flag is checked before each item.
                    if (!_isSearching) break;
                    // The filter is a regular expression, not a wildcard; an invalid pattern
                    // throws and is logged below, and a null display name also throws.
                    if (Filter != "" && !Regex.IsMatch(sourceObject.DisplayName, Filter, RegexOptions.IgnoreCase))
                        continue;
                    // Scope is matched as a canonical-name prefix followed by '/', for example
                    // "corp.example.com/Users" matches only items under it.
                    if (!string.IsNullOrEmpty(Scope) && Scope != Resources.ENTIRE_DIRECTORY)
                        if (!sourceObject.AdditionalDisplayInfo.StartsWith(Scope + "/"))
                            continue;
                    // Items whose canonical name is in Exclude are skipped.
                    if (Exclude != null && Exclude.Contains(sourceObject.AdditionalDisplayInfo))
                        continue;
                    // Only items that passed all filters are counted.
                    resultCount++;
                    // Stops at MaxResults matches; a limit of zero returns nothing.
                    if (resultCount > MaxResults) break;
                    // Excluded items were already skipped above.
                    _resultsBuffer.Add(sourceObject);

                    // Results reach the delegate in batches of 10; the list is reused, so a
                    // delegate that keeps it must copy it.
                    if (addSearchResultsDelegate != null)
                        if (_resultsBuffer.Count >= BufferSize) {
                            addSearchResultsDelegate.Invoke(_resultsBuffer);
                            _resultsBuffer.Clear();
                        }
                }
                // Sends the final partial batch.
                if (addSearchResultsDelegate != null)
                    if (_resultsBuffer.Any()) {
                        addSearchResultsDelegate.Invoke(_resultsBuffer);
                        _resultsBuffer.Clear();
                    }
            } catch (Exception ex) {
                // Errors are logged and swallowed; results delivered before the error stay with
                // the caller.
                Logger.Instance.WriteException(ex, "CollectionSearcher.StartSearch");
            } finally {
                // The flag is reset however the search ends.
                _isSearching = false;
            }
        }

        /// <summary>
        ///     Stops a search
        /// </summary>
        public void StopSearch()
        {
            // Has effect only while StartSearch is running.
            _isSearching = false;
        }

        #region IObjectSearcher

        /// <summary>
        ///     The filter.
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
