using System;

namespace LordeTro.XtraBanner.Common.Models.Reporting
{
    /// <summary>
    /// Clicks counted by the analytics fetch for one campaign on one day.
    /// </summary>
    public class ClickRecord
    {
        public Guid CampaignId { get; set; }
        public DateTime Date { get; set; }
        public int ClickCount { get; set; }
    }
}
