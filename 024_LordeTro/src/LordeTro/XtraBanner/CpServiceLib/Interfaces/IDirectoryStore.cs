/*
 * Declares the store of cached directory items: bulk add or update, recording and reading the last
 * sync result, searching by filter and recipient types, and expanding a group address into member
 * addresses.
 */
using System.Collections.Generic;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;

namespace LordeTro.XtraBanner.CpServiceLib.Interfaces
{
    internal interface IDirectoryStore
    {
        bool AddOrUpdateItems(IEnumerable<DirectoryItem> itemsToAdd);

        void UpdateSyncStatus(string lastSyncResult, bool saveToFile = true);

        DirectoryCache GetSyncStatus();

        IEnumerable<DirectoryItem> GetItems();

        IEnumerable<IObjectSearchResult> GetSearchSource(string filter, IEnumerable<RecipientType> recipientTypes);

        IEnumerable<string> GetGroupMembers(string itemEmailAddress);
    }
}
