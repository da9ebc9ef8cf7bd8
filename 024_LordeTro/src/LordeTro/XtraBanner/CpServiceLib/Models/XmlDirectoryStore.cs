using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using LordeTro.Shared.Domain;
using LordeTro.Shared.Domain.Interfaces;
using LordeTro.Shared.Domain.Models.ObjectSearchers;
using LordeTro.Shared.Infrastructure;
using LordeTro.XtraBanner.CpServiceLib.Interfaces;
using LordeTro.XtraBanner.Common.Models.Directory;

namespace LordeTro.XtraBanner.CpServiceLib.Models
{
    /// <summary>
    /// XML director Store.
    /// </summary>
    internal class XmlDirectoryStore : IDirectoryStore
    {
        /// <summary>
        /// XML file path which will store the serialized directory data. 
        /// </summary>
        private readonly string _xmlFilePath;

        /// <summary>
        /// XML Serializer instance.
        /// </summary>
        private readonly XmlSerializer _serializer;

        /// <summary>
        /// Directory data instance - will be initialize in constructor when loading serialized data from the xml-file.
        /// </summary>
        private DirectoryCache _directoryData;

        /// <summary>
        /// Initializes a new instance of the <see cref="XmlDirectoryStore"/> class.
        /// </summary>
        /// <param name="xmlFilePath">The XML file path.</param>
        public XmlDirectoryStore(string xmlFilePath)
        {
            // The path is kept as given; load and save both open it directly, so a relative path
            // resolves against the process working directory.
            _xmlFilePath = xmlFilePath;
            _serializer = new XmlSerializer(typeof(DirectoryCache));

            // The lock object is static, so constructing several stores, even for different files,
            // is serialized across all instances.
            lock (_syncRoot)
            {
                // An existing but corrupt or unreadable file makes the constructor throw instead
                // of falling back to an empty cache.
                if (File.Exists(_xmlFilePath))
                {
                    // load xml data file
                    _directoryData = LoadDataFromFile();
                }
                else
                {
                    // create an empty data file since it does not exists
                    _directoryData = new DirectoryCache();

                    // save (empty) data to file
                    SaveDataToFile(_directoryData);

                    // Logged only when the empty file was written successfully; a failed save
                    // throws before this point.
                    var message = string.Format("New directory cache data file {0} was created.", _xmlFilePath);
                    Logger.Instance.WriteToLogFile(message, EventSeverity.Information);
                }
            }
        }

        /// <summary>
        /// synchronization root object for locking thread synchronization
        /// </summary>
        private static object _syncRoot = new object();

        /// <summary>
        /// Loads the data from file.
        /// </summary>
        /// <returns><see cref="DirectoryCache"/> instance. May throw exceptions.</returns>
        private DirectoryCache LoadDataFromFile()
        {
            DirectoryCache dirData;
            try
            {
                using (StreamReader sr = new StreamReader(_xmlFilePath))
                {
                    // If the root element is not a DirectoryCache the "as" cast yields null, and
                    // later methods then touch a null _directoryData.
                    dirData = _serializer.Deserialize(sr) as DirectoryCache;
                    sr.Close();
                }
            }
            catch (System.Xml.XmlException)
            {
                // the data file is corrupted
                throw;
            }
            catch (IOException)
            {
                // something wrong with file or reading from the file
                throw;
            }

            // Both catch blocks rethrow unchanged, so callers receive the original XmlException or
            // IOException with its stack.
            return dirData;
        }

        /// <summary>
        /// Saves the data to file.
        /// </summary>
        /// <param name="dirData">The dir data.</param>
        private void SaveDataToFile(DirectoryCache dirData)
        {
            try
            {
                // StreamWriter truncates the file before serializing, so an exception mid-write
                // leaves a partial file that the next load will reject.
                using (TextWriter tw = new StreamWriter(_xmlFilePath))
                {
                    _serializer.Serialize(tw, dirData);
                    tw.Close();
                }
            }
            catch (IOException)
            {
                // something wrong with file or writing to the file
                throw;
            }
        }

        /// <summary>
        /// Adds the or update items in the stored data.
        /// </summary>
        /// <param name="itemsToAdd">The items to add in the store.</param>
        /// <returns><c>true</c> if the list has been changed and the changes has been stored in the file.</returns>
        public bool AddOrUpdateItems(IEnumerable<DirectoryItem> itemsToAdd)
        {
            // Returning false here also skips the save and leaves the sync status untouched.
            if (itemsToAdd == null || _directoryData == null || _directoryData.Items == null)
            {
                return false;
            }

            var dirItems = _directoryData.Items;

            // changed items... inserted, removed and/or changed
            var changedItems = 0;


            // Set current date/time (timestamp) for all (new) items.
            // All existing items will also be updated with this timestamp in the loop below.
            var timeStamp = DateTime.Now;

            // Run thru all the item and add new or update existing items
            foreach (var item in itemsToAdd)
            {
                // The incoming object itself is stored, so the caller's instance is modified and
                // then kept in the cache.
                var newItem = item;
                // set the timestamp when this item was updated
                newItem.DateUpdated = timeStamp;

                // Each lookup scans the whole list, so a sync of n items against m cached ones
                // costs about n times m comparisons.
                var existItem = dirItems.FirstOrDefault(u => u.IsMatching(newItem));
                if (existItem == null)
                {
                    // No macthing item was found -> Add new item
                    dirItems.Add(newItem);
                    // Every item in the input counts as a change here, and a later input item
                    // matching it can replace it again within the same call.
                    changedItems++;
                }
                else
                {
                    // Matching items was found -> Update the existing item
                    if (newItem.IsSame(existItem))
                    {
                        // extensivly compare items by it's properties (by value, deep)
                        // if the whole object is equal, then just update the DateUpdated value
                        existItem.DateUpdated = timeStamp;
                    }
                    else
                    {
                        // since the item has changed...
                        // ... remove the existing item
                        dirItems.Remove(existItem);

                        // ... add the new/changed item
                        dirItems.Add(newItem);
                        
                        // item exists but had changes 
                        changedItems++;
                    }
                }
            }

            // remove all items that has not being updated in the loop above.
            // (items that has not being updated are not exists in xc database (e.g. deleted in the xc DB or policy not matching any more ...)
            var oldItems = dirItems.Count(u => u.DateUpdated < timeStamp);
            // An item is stale when the loop left its timestamp older; with 10 cached, 8 refreshed
            // and 1 new, 2 are removed and changes become 1 plus 2.
            if (oldItems > 0)
            {
                // An empty input therefore removes every cached item and counts all of them as
                // changes.
                dirItems.RemoveAll(delegate(DirectoryItem u) { return u.DateUpdated < timeStamp; });

                // number of changes
                changedItems += oldItems;
            }

            // The count is taken after removal, so it is the size of the cache that is saved.
            _directoryData.LastResult = string.Format("Successfully fetched {0} items ({1} changes).", _directoryData.Items.Count, changedItems);
            _directoryData.LastSyncAttempt = DateTime.Now;
            // Two separate clock reads, so attempt and success times may differ slightly from each
            // other and from the item timestamp.
            _directoryData.LastSuccessfulSync = DateTime.Now;
            Logger.Instance.WriteToLogFile("XmlDirectoryStore.AddOrUpdateItems: " + _directoryData.LastResult, EventSeverity.Debug);

            // The file is rewritten even when nothing changed, which also persists the new status
            // text and times.
            SaveDataToFile(_directoryData);

            // Only the return value reflects whether items changed; the status fields are updated
            // in every case.
            return changedItems > 0;
        }

        /// <summary>
        /// Updates the last sync result in the store data/object. 
        /// Optionally ave the sync result in the store/direcory cche file.
        /// </summary>
        /// <param name="lastSyncResult">The last sync result.</param>
        /// <param name="saveToFile">if set to <c>true</c> save the sync result to file. So, this information can be reloaded 
        ///              after restarting the cp-svc next time. Do not save it permanently to file every time we update the sync 
        ///              status since it will not be needed every twenty seconds.</param>
        public void UpdateSyncStatus(string lastSyncResult, bool saveToFile = true)
        {
            // No null check on _directoryData; this relies on the constructor having loaded or
            // created the cache.
            _directoryData.LastResult = lastSyncResult;
            _directoryData.LastSyncAttempt = DateTime.Now;

            // With false the status lives only in memory and is lost on restart unless a later
            // save writes it.
            if (saveToFile)
            {
                SaveDataToFile(_directoryData);
            }
        }

        /// <summary>
        /// Gets the sync status ... It is important to make a copy of changed object properties in there.
        /// ... since this copy will be serialized and send back to the sender for service state  updates
        /// In no case send whole Directory data back here.
        /// </summary>
        /// <returns>DirectoryCache instance. This instance doesn't contain any directory items.</returns>
        public DirectoryCache GetSyncStatus()
        {
            // The item list is not copied, so the returned object stays small when serialized back
            // to the caller.
            return new DirectoryCache()
            {
                LastResult = _directoryData.LastResult,
                LastSuccessfulSync = _directoryData.LastSuccessfulSync,
                LastSyncAttempt = _directoryData.LastSyncAttempt,
            };
        }

        /// <summary>
        /// Gets the items in the store.
        /// </summary>
        /// <returns>The list of directory items. (reference to internal data list!)</returns>
        public IEnumerable<DirectoryItem> GetItems()
        {
            // Callers iterate the live list; a concurrent AddOrUpdateItems can invalidate that
            // enumeration.
            return _directoryData.Items;
        }

        /// <summary>
        /// Gets the search source for persons and distributions.
        /// </summary>
        /// <param name="filter">The (optional) filter.</param>
        /// <param name="recipientTypes">The (optional) symmary filter for searched recipient types</param>
        /// <returns>The list of object search results.</returns>
        public IEnumerable<IObjectSearchResult> GetSearchSource(string filter, IEnumerable<RecipientType> recipientTypes)
        {
            // The result list of user mailboxes
            var result = new List<IObjectSearchResult>();

            // Iterate through all local entries
            foreach (var item in _directoryData.Items)
            {
                // Check if the (markup) object type is within the required types
                if (recipientTypes != null && !recipientTypes.Contains(item.RecipientType))
                {
                    // An empty type list excludes everything, whereas a null list lets every type
                    // through.
                    continue;
                }

                // Check for filter criteria
                if (filter == null || 
                    // display name contains the filter or the smtp address starts with it
                    item.DisplayName.ToLower().Contains(filter.ToLower()) ||
                    item.SmtpAddress.StartsWith(filter))
                {
                    // (re)build the object search result
                    var searcher = new ObjectSearchResult(item.RecipientType.ToObjectClass(), item.SmtpAddress, item.DisplayName, item.SmtpAddress);
                    // The address is passed twice, once as identifier and once as address.
                    result.Add(searcher);
                }
            }

            return result;
        }

        /// <summary>
        /// Gets the distribution group members.
        /// This is not DL expansion (becuse DLs was already expanded during AD sync process)
        /// Just provides list of user within the cached item have if itemEmailAddress name points to a group, 
        /// otherwise it just returns the user itself
        /// </summary>
        /// <param name="itemEmailAddress">The item Email Address within the store (either group or user).</param>
        /// <returns>List of all internal users (empty when item is not usersor groups)</returns>
        public IEnumerable<string> GetGroupMembers(string itemEmailAddress)
        {
            // Distinct because we have to return unique email addresses (Set)
            var ret = new List<string>();

            // find the matching item
            var dItem = _directoryData.Items.FirstOrDefault(d => d.IsMatching(itemEmailAddress));
            // An unknown address yields an empty sequence, not the address itself.
            if (dItem == null)
            {
                // unknown sender address/item
                return ret;
            }

            if (dItem.IsGroup)
            {
                foreach (var m in dItem.MembersIds)
                {
                    // Member ids are resolved through the same lookup, so nested groups expand
                    // recursively; a group that contains itself, directly or through others,
                    // recurses without end.
                    ret.AddRange(GetGroupMembers(m));
                }
            }
            else
            {
                // Users contribute only their own SMTP address.
                ret.Add(dItem.SmtpAddress);
            }

            // Duplicates from overlapping groups are removed here, while intermediate levels may
            // still hold repeats.
            return ret.Distinct();
        }
    }
}
