using System;

namespace LordeTro.GoogleAnalyticsFetch.Models
{
    /// <summary>
    /// Visitors that came in through one campaign tag on one day.
    /// </summary>
    public class AnalyticsRecord
    {
        public string CampaignName { get; set; }

        public DateTime Date { get; set; }

        public int Visitors { get; set; }
    }
}
