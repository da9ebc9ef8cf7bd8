/*
 * Plain holder of per-campaign counts (total recipients, unique recipients and clicks), keyed by
 * campaign id.
 */
using System;

namespace LordeTro.XtraBanner.Common.Models.Reporting
{
    public class CampaignStats
    {
        public Guid CampaignId { get; set; }
        public int TotalRecipientsCount { get; set; }
        public int UniqueRecipientsCount { get; set; }
        public int ClickCount { get; set; }
    }
}
