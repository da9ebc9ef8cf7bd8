using System;
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Reporting
{
    /// <summary>
    /// One recipient of one processed (or skipped) message, sent by agents to the service's
    /// statistics. CampaignId is empty when no campaign was applied.
    /// </summary>
    [DataContract]
    public class MessageRecord
    {
        [DataMember]
        public string SiteId { get; set; }

        [DataMember]
        public string MessageId { get; set; }

        [DataMember]
        public DateTime TimeStamp { get; set; }

        [DataMember]
        public string Sender { get; set; }

        [DataMember]
        public string Recipient { get; set; }

        [DataMember]
        public Guid CampaignId { get; set; }

        [DataMember]
        public SkipReason SkipReason { get; set; }
    }
}
