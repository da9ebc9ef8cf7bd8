/*
 * Describes one connected client for DataContract transfer and tests whether that client belongs
 * to a given site. Callback has no DataMember, so it stays local and is not serialized.
 */
using System;
using System.Runtime.Serialization;
using LordeTro.XtraBanner.Common.Interfaces;

namespace LordeTro.XtraBanner.Common.Models
{
    [DataContract]
    public class ClientInfo
    {
        public const string AllSites = "(All)";

        [DataMember]
        public string HostName { get; set; }

        [DataMember]
        public ClientType ClientType { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public Version Version { get; set; }

        [DataMember]
        public DateTime TimeConnected { get; set; }

        [DataMember]
        public string IpAddress { get; set; }

        [DataMember]
        public string SiteId { get; set; }

        public ITransportRulesCallback Callback { get; set; }

        public bool IsInSite(string siteId)
        {
            // A SiteId of "(All)" matches every site. Otherwise SiteId is read as a
            // comma-separated list, and both sides are wrapped in commas so only whole entries
            // match: "A,B" contains "B", but "AB" does not.
            return SiteId == AllSites ||
                string.Format(",{0},", SiteId).Contains(string.Format(",{0},", siteId));
        }
    }
}
