/*
 * Describes one connected client for data-contract serialization. It also holds a callback that is
 * not serialized and a check of which sites the client belongs to.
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
			// SiteId is either "(All)" or a comma-separated list. Wrapping both sides in commas
			// makes "s1" match ",s1,s2," but not ",s10,".
			return SiteId == AllSites || ("," + SiteId + ",").Contains("," + siteId + ",");
		}
	}
}
