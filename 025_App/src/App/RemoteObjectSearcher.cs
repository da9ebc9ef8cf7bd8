// The object searcher of the snap-in's pickers: it asks the configuration point, which searches the
// directory of the site (or of the machine for security members) and returns what it found.
using System;
using System.Collections.Generic;
using System.Linq;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.MMC.Models;

namespace App
{
    internal class RemoteObjectSearcher : IObjectSearcher
    {
        private readonly bool _isSecurity;
        private readonly string _siteId;
        private readonly UniqueIdFormat _uniqueIdFormat;
        private readonly IEnumerable<RecipientType> _recipientTypes;
        private volatile bool _searchContinue;

        /// <param name="isSecurity">Searches the machine's directory for security members rather than the site's.</param>
        /// <param name="siteId">The site whose directory is searched; empty for the global configuration.</param>
        /// <param name="recipientTypes">The kinds of recipient to find; null for users.</param>
        internal RemoteObjectSearcher(bool isSecurity, string siteId, UniqueIdFormat uniqueIdFormat,
            IEnumerable<RecipientType> recipientTypes, string filter, int maxResults)
        {
            _isSecurity = isSecurity;
            _siteId = siteId ?? string.Empty;
            _uniqueIdFormat = uniqueIdFormat;
            _recipientTypes = recipientTypes ?? new List<RecipientType>();
            Filter = filter;
            MaxResults = maxResults;
            Exclude = new List<string>();
        }

        public string Filter { get; set; }

        public ICollection<string> Exclude { get; set; }

        public int MaxResults { get; set; }

        public string Scope { get; set; }

        public IEnumerable<IObjectSearchResult> Search()
        {
            var proxy = ConfigurationPointProxy.ClientProxy;
            if (proxy == null)
                return Enumerable.Empty<IObjectSearchResult>();

            var results = proxy.GetObjectSearchResultsV2(_uniqueIdFormat, _recipientTypes, Filter ?? string.Empty,
                MaxResults, _siteId, _isSecurity, Scope ?? string.Empty) ?? Enumerable.Empty<IObjectSearchResult>();
            return results.Where(r => Exclude == null || !Exclude.Contains(r.Id)).ToList();
        }

        public void StartSearch(AddSearchResultsDelegate addSearchResultsDelegate)
        {
            _searchContinue = true;
            try
            {
                var results = Search();
                if (_searchContinue && addSearchResultsDelegate != null)
                    addSearchResultsDelegate(results);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "RemoteObjectSearcher.StartSearch");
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
    }
}
