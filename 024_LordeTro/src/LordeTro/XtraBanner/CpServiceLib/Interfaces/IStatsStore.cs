/*
 * Declares the reporting store: message records added per agent host name, click records saved,
 * and campaign statistics read for all campaigns, or with clicks for chosen campaign or rule ids.
 */
using System;
using System.Collections.Generic;
using LordeTro.XtraBanner.Common.Models.Reporting;

namespace LordeTro.XtraBanner.CpServiceLib.Interfaces
{
    public interface IStatsStore
    {
        void AddReportRecords(string agentHostName, IEnumerable<MessageRecord> records);

        IEnumerable<CampaignStats> GetCampaignStats();

        IEnumerable<CampaignStats> GetCampaignStatsWithClicks(IEnumerable<Guid> campaignIds);

        IEnumerable<CampaignStats> GetRuleStatsWithClicks(IDictionary<Guid, IEnumerable<Guid>> ruleIds);

        void SaveClickRecords(IEnumerable<ClickRecord> clickRecords);
    }
}
