/*
 * Contract for directory object searches. Search returns results directly, while StartSearch
 * delivers them through an AddSearchResultsDelegate until StopSearch is called. Each result
 * carries an id, a display name, an ObjectClasses type and extra display text.
 */
using System;
using System.Collections.Generic;

namespace LordeTro.Shared.Domain.Interfaces
{

    public delegate void AddSearchResultsDelegate(IEnumerable<IObjectSearchResult> searchResults);

    public interface IObjectSearchResult
    {
        string Id { get; set; }
        string DisplayName { get; set; }
        ObjectClasses Type { get; set; }
        string AdditionalDisplayInfo { get; set; }
    }

    public interface IObjectSearcher
    {
        string Filter { get; set; }
        ICollection<string> Exclude { get; set; }
        int MaxResults { get; set; }
        string Scope { get; set; }
        IEnumerable<IObjectSearchResult> Search();
        void StartSearch(AddSearchResultsDelegate addSearchResultsDelegate);
        void StopSearch();
    }

}
