using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Models.ObjectSearchers;
using LordeTro.Shared.Infrastructure;
using Mono.Unix;

namespace LordeTro.XtraBanner.CpServiceLib.Models
{
    /// <summary>
    /// Searches the user accounts of this computer (workgroup mode, where there is no directory):
    /// accounts whose login or full name contains the filter; for a site other than the default
    /// one, only accounts whose full name (comment) names the site, as the directory search
    /// matches the site id in description, info or company.
    /// </summary>
    internal class LocalUsersSearcher : IObjectSearcher
    {
        private readonly UniqueIdFormat _uniqueIdFormat;
        private readonly IEnumerable<RecipientType> _recipientTypes;
        private readonly string _siteId;
        private volatile bool _isSearching;

        public LocalUsersSearcher(UniqueIdFormat uniqueIdFormat, IEnumerable<RecipientType> recipientTypes, string filter, int maxResults, string siteId)
        {
            _uniqueIdFormat = uniqueIdFormat;
            _recipientTypes = recipientTypes;
            _siteId = siteId;
            Filter = filter ?? "";
            MaxResults = maxResults;
            Exclude = new Collection<string>();
        }

        public string Filter { get; set; }

        public ICollection<string> Exclude { get; set; }

        public int MaxResults { get; set; }

        public string Scope { get; set; }

        public IEnumerable<IObjectSearchResult> Search()
        {
            var results = new List<IObjectSearchResult>();
            StartSearch(found => results.AddRange(found));
            return results;
        }

        public void StartSearch(AddSearchResultsDelegate addSearchResultsDelegate)
        {
            _isSearching = true;
            var results = new List<IObjectSearchResult>();
            try
            {
                // local accounts are users: a search for other kinds of recipients finds none
                if (_recipientTypes != null && _recipientTypes.Any() &&
                    !_recipientTypes.Any(t => t.ToObjectClass() == ObjectClasses.User))
                    return;

                foreach (var account in UnixUserInfo.GetLocalUsers().OrderBy(u => u.UserName))
                {
                    if (!_isSearching || (MaxResults > 0 && results.Count >= MaxResults)) break;

                    var fullName = account.RealName ?? "";
                    if (!string.IsNullOrEmpty(_siteId) && fullName.IndexOf(_siteId, StringComparison.OrdinalIgnoreCase) < 0)
                        continue;
                    if (Filter != "" && account.UserName.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) < 0 &&
                        fullName.IndexOf(Filter, StringComparison.OrdinalIgnoreCase) < 0)
                        continue;
                    if (Exclude.Contains(account.UserName)) continue;

                    var id = _uniqueIdFormat == UniqueIdFormat.LoginName
                        ? account.UserName
                        : Environment.MachineName + "\\" + account.UserName;
                    results.Add(new ObjectSearchResult(ObjectClasses.User, id,
                        string.IsNullOrEmpty(fullName) ? account.UserName : fullName, Environment.MachineName + "\\" + account.UserName));
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "LocalUsersSearcher.StartSearch", EventSeverity.Warning);
            }
            finally
            {
                _isSearching = false;
                addSearchResultsDelegate(results);
            }
        }

        public void StopSearch()
        {
            _isSearching = false;
        }
    }
}
