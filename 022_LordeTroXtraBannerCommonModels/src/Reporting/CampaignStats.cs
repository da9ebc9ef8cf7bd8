/*
 * Reporting record for one campaign: its identifier, total and unique recipient counts, and click
 * count, with no validation.
 */
using System;

namespace LordeTro.XtraBanner.Common.Models.Reporting
{
    public class CampaignStats
    {
        public CampaignStats()
        {
        }

        public Guid CampaignId { get; set; }
        public int TotalRecipientsCount { get; set; }
        public int UniqueRecipientsCount { get; set; }
        public int ClickCount { get; set; }
    }
}
