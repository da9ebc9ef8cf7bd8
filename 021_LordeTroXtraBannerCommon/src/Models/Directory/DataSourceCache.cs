/*
 * Holds a serializable snapshot of directory user attributes in a string-keyed dictionary, along
 * with the time of the last sync attempt, the last successful sync and the last result text. The
 * constructor hands the new dictionary to an InMemoryDataSourceProvider.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using LordeTro.Signatures.Common.Classes;

namespace LordeTro.XtraBanner.Common.Models.Directory
{
    [DataContract]
    public class DataSourceCache
    {
        public DataSourceCache()
        {
            this.DataSource = new Dictionary<string, DataSourceUserAttributes>();
            this.InMemoryDataSourceProvider = new InMemoryDataSourceProvider(this.DataSource);
        }

        /// <summary>
        /// Excluded from the data contract, so the serializer never writes or restores it.
        /// Replacing DataSource through its setter does not rebuild this provider.
        /// </summary>
        [IgnoreDataMember]
        public InMemoryDataSourceProvider InMemoryDataSourceProvider { get; set; }

        [DataMember]
        public Dictionary<string,DataSourceUserAttributes> DataSource { get; set; }
        [DataMember]
        public DateTime LastSyncAttempt { get; set; }
        [DataMember]
        public DateTime LastSuccessfulSync { get; set; }
        [DataMember]
        public string LastResult { get; set; }
    }
}
