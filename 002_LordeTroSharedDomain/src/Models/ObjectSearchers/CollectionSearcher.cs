/*
 * Filters an in-memory sequence of search results and passes matches to a callback in batches of
 * ten. Each item must match Filter as a case-insensitive regular expression on DisplayName, fall
 * under Scope by canonical-name prefix and not appear in Exclude. Search gathers all batches into
 * one reused list, and StopSearch clears a flag the loop checks before each item.
 */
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
    public class CollectionSearcher : IObjectSearcher
    {
        /// <summary>
        /// Number of matches gathered before each delegate call.
        /// </summary>
        private const int BufferSize = 10;
        private readonly IEnumerable<IObjectSearchResult> _sourceCollection;

        private readonly List<IObjectSearchResult> _resultsBuffer = new List<IObjectSearchResult>();
        private bool _isSearching;
        private readonly List<IObjectSearchResult> _searchResults = new List<IObjectSearchResult>();

        /// <summary>
        /// The source is enumerated again on every search, so a lazy sequence is re-evaluated each
        /// time.
        /// </summary>
        public CollectionSearcher(IEnumerable<IObjectSearchResult> sourceCollection, string initialFilter = "", int maxResults = 1000)
        {
            _sourceCollection = sourceCollection;
            MaxResults = maxResults;
            Filter = initialFilter ?? string.Empty;
            Exclude = new Collection<string>();
        }

        private void AddSearchResults(IEnumerable<IObjectSearchResult> searchResults)
        {
            _searchResults.AddRange(searchResults);
        }

        #region IObjectSearcher Members

        public string Filter { get; set; }
        public ICollection<string> Exclude { get; set; }
        public int MaxResults { get; set; }
        public string Scope { get; set; }
        /// <summary>
        /// Returns the internal list, which the next Search call clears.
        /// </summary>
        public IEnumerable<IObjectSearchResult> Search()
        {
            _searchResults.Clear();
            StartSearch(AddSearchResults);
            return _searchResults;
        }

        public void StartSearch(AddSearchResultsDelegate addSearchResultsDelegate)
        {
            _isSearching = true;

            try
            {

                var count = 0;
                _resultsBuffer.Clear();

                foreach (IObjectSearchResult searchResult in _sourceCollection)
                {
                    if (!_isSearching)
                    {
                        break;
                    }
                    // Filter is a regular expression, so "sm.th" matches "Smith" and an invalid
                    // pattern throws and is logged below; Scope "corp/Users" keeps
                    // "corp/Users/Jane" but not "corp/UsersOld/Jane" because of the added "/".
                    if (Filter == string.Empty || Regex.IsMatch(searchResult.DisplayName, Filter, RegexOptions.IgnoreCase))
                    {
                        //Match scope
                        if (!string.IsNullOrEmpty(Scope))
                            if (Scope != Resources.ENTIRE_DIRECTORY)
                                if (!searchResult.AdditionalDisplayInfo.StartsWith(Scope + "/"))
                                    continue;

                        // Results whose canonical name is in Exclude are skipped.
                        if (Exclude != null && Exclude.Contains(searchResult.AdditionalDisplayInfo))
                            continue;

                        // Only results that pass the scope and Exclude checks count toward MaxResults.
                        count++;
                        // A MaxResults of zero or less stops at the first match and delivers
                        // nothing.
                        if (count > MaxResults)
                        {
                            break;
                        }
                        _resultsBuffer.Add(searchResult);
                        // The same buffer is handed over and then cleared, so the receiver must
                        // copy the items first.
                        if (addSearchResultsDelegate != null && _resultsBuffer.Count >= BufferSize)
                        {
                            addSearchResultsDelegate(_resultsBuffer);
                            _resultsBuffer.Clear();
                        }
                    }
                }

                if (addSearchResultsDelegate != null && _resultsBuffer.Any())
                {
                    addSearchResultsDelegate(_resultsBuffer);
                    _resultsBuffer.Clear();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown; batches already delivered remain with
                // the caller.
                Logger.Instance.WriteException(ex, "CollectionSearcher.StartSearch");
            }
            finally
            {
                _isSearching = false;
            }
        }

        public void StopSearch()
        {
            _isSearching = false;
        }

        #endregion
    }
}
