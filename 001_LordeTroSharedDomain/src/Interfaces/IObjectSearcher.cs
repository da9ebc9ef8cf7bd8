using System.Collections;
using System.Collections.Generic;

namespace LordeTro.Shared.Domain.Interfaces
{
    /// <summary>
    /// Define contract for async search results callback
    /// </summary>
    /// <param name="searchResults">collection of objects representing search results</param>
    public delegate void AddSearchResultsDelegate(IEnumerable<IObjectSearchResult> searchResults);

    /// <summary>
    /// Define contract for search results object
    /// </summary>
    public interface IObjectSearchResult
    {
        /// <summary>
        /// Unique object identifier.
        /// </summary>
        string Id { get; set; }

        /// <summary>
        /// Display name.
        /// </summary>
        string DisplayName { get; set; }

        /// <summary>
        /// Object type.
        /// </summary>
        ObjectClasses Type { get; set; }

        /// <summary>
        /// Additional Naming and description information.
        /// </summary>
        string AdditionalDisplayInfo { get; set; }
    }

    /// <summary>
    /// Define contract for synchronous and async search of the directory
    /// </summary>
    public interface IObjectSearcher
    {
        /// <summary>
        /// Filter.
        /// </summary>
        string Filter { get; set; }

        /// <summary>
        /// List of exclusions.
        /// </summary>
        ICollection<string> Exclude { get; set; }

        /// <summary>
        /// Maximum results (0 = no limit)
        /// </summary>
        int MaxResults { get; set; }

        /// <summary>
        /// Scope, e.g. domain or forest.
        /// </summary>
        string Scope { get; set; }

        /// <summary>
        /// Perform a synchronous search
        /// </summary>
        /// <returns>Synchronous search results</returns>
        IEnumerable<IObjectSearchResult> Search();

        /// <summary>
        /// Initiate an asynchronous call
        /// </summary>
        /// <param name="addSearchResultsDelegate">Callback method for search results</param>
        void StartSearch(AddSearchResultsDelegate addSearchResultsDelegate);

        /// <summary>
        /// Force search termination.
        /// </summary>
        void StopSearch();
    }
}
