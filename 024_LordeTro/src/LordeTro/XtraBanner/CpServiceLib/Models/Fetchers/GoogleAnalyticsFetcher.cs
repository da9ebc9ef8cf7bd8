/*
 * Reads per-account credential files, queries Google Analytics for every profile of each account
 * and merges the returned rows so that each campaign name and date pair appears once.
 * UpdateClickRecords takes such records, keeps those tagged with a campaign GUID that some
 * configured rule references, and saves them as click records through the stats store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordeTro.GoogleAnalyticsFetch.Models;
using LordeTro.Shared.Infrastructure;
using System.IO;
using LordeTro.XtraBanner.CpServiceLib.Interfaces;

namespace LordeTro.XtraBanner.CpServiceLib.Models.Fetchers
{
    internal class GoogleAnalyticsFetcher
    {

        /// <summary>
        /// The account name is the file name without its extension, so "certs/acct1.bin" gives
        /// "acct1". The file's bytes are passed to GoogleAnalytics along with that name.
        /// </summary>
        internal IEnumerable<AnalyticsRecord> Fetch(string[] filePaths, int daysBack)
        {
            List<GoogleAnalytics> analyticsList = new List<GoogleAnalytics>();
            foreach (var filePath in filePaths)
            {
                string accountName = Path.GetFileNameWithoutExtension(filePath);
                // A file that cannot be read or turned into a client is logged and skipped, and
                // the remaining accounts are still processed.
                try
                {
                    byte[] certData = File.ReadAllBytes(filePath);
                    Logger.Instance.WriteToLogFile(string.Format("{0}: Creating GA service client for account {1}...", "GoogleAnalyticsFetcher.Fetch", accountName), EventSeverity.Information);
                    GoogleAnalytics analytics = new GoogleAnalytics(certData, accountName);
                    analyticsList.Add(analytics);
                }
                catch (Exception ex)
                {
                    Logger.Instance.WriteException(ex, "GoogleAnalyticsFetcher.Fetch", EventSeverity.Error);
                    continue;
                }
            }

            List<AnalyticsRecord> recordsList = new List<AnalyticsRecord>();
            foreach (var analytics in analyticsList)
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}: Processing GA Account: {1}...", "GoogleAnalyticsFetcher.Fetch", analytics.AccountEmailAddress), EventSeverity.Information);
                var profileList = analytics.GetProfiles("~all", "~all");
                // An account that returns no profiles, or a null list, is logged and skipped.
                if (profileList == null || profileList.Count() < 1)
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}: No profiles found for GA account {1}.", "GoogleAnalyticsFetcher.Fetch", analytics.AccountEmailAddress), EventSeverity.Information);
                    continue;
                }

                foreach(var profile in profileList)
                {
                    var records = analytics.GetData(profile.Id, daysBack);
                    // Profiles without data are skipped silently, so only profiles that returned
                    // records are logged.
                    if (records == null || records.Count() < 1)
                    {
                        continue;
                    }

                    Logger.Instance.WriteToLogFile(string.Format("{0}: Processing GA Profile {1}: {2} / {3}...", 
                            "GoogleAnalyticsFetcher.Fetch", 
                            profile.Id, 
                            profile.WebsiteUrl, 
                            profile.Name), 
                        EventSeverity.Information);
                    foreach (var record in records)
                    {
                        // Rows with the same campaign and date are merged across all profiles and
                        // accounts by adding Visitors to the first row kept. For example, 3
                        // visitors in one profile and 5 in another give a single row with 8. The
                        // lookup scans the whole list for each row.
                        AnalyticsRecord existingRecord = recordsList.FirstOrDefault(r => r.CampaignName == record.CampaignName && r.Date == record.Date);
                        if (existingRecord == null)
                        {
                            recordsList.Add(record);
                        }
                        else
                        {
                            existingRecord.Visitors += record.Visitors;
                        }
                    }
                }
            }

            Logger.Instance.WriteToLogFile(
                string.Format("{0}: Received {1} analytics records from the last {2} days.",
                "GoogleAnalyticsFetcher.Fetch",
                recordsList.Count,
                daysBack),
            EventSeverity.Information);
            return recordsList;
        }

        internal void UpdateClickRecords(
            IConfigStore configStore, 
            IStatsStore statsStore,
            IEnumerable<AnalyticsRecord> analyticsData)
        {
            // Campaign ids from every rule are gathered into one list, and rules whose Campaigns
            // is null contribute nothing.
            var rules = configStore.GetRules();
            List<Guid> campaignIds = new List<Guid>();
            foreach(var rule in rules)
            {
                if(rule.Campaigns != null)
                {
                    campaignIds.AddRange(rule.Campaigns.Select(c => c.Id));
                }
            }
            var clickRecords = GetClickRecords(campaignIds, analyticsData);

            // The stats store is called only when at least one click record matched.
            if (!clickRecords.Any()) 
            {
                return;
            }

            statsStore.SaveClickRecords(clickRecords);
        }

        /// <summary>
        /// Turns analytics rows into click records, keeping only rows whose campaign name encodes a
        /// GUID that appears in campaignIds. Visitors becomes ClickCount.
        /// </summary>
        private IEnumerable<Common.Models.Reporting.ClickRecord> GetClickRecords(
            IEnumerable<Guid> campaignIds, 
            IEnumerable<AnalyticsRecord> analyticsData)
        {
            var retval = new List<Common.Models.Reporting.ClickRecord>();
            foreach (var record in analyticsData)
            {
                // tag format-> XtraBanner-%GUID%
                string tagPrefix = "XtraBanner-";
                // The name must be the 11-character prefix followed by exactly 32 characters, 43
                // in total. This fits a GUID written as bare hex digits, while a hyphenated
                // 36-character GUID fails here and is logged as invalid.
                if (!string.IsNullOrEmpty(record.CampaignName) && record.CampaignName.StartsWith(tagPrefix) && record.CampaignName.Length == tagPrefix.Length + 32)
                {
                    try
                    {
                        // Removing the prefix leaves the 32 characters for the Guid constructor,
                        // and non-hex content throws FormatException.
                        Guid temp = new Guid(record.CampaignName.Replace(tagPrefix, ""));
                        // GUIDs that no rule references are dropped without logging.
                        if (campaignIds.Contains(temp))
                        {
                            retval.Add(new Common.Models.Reporting.ClickRecord() { CampaignId = temp, Date = record.Date, ClickCount = record.Visitors });
                        }
                    }
                    catch (FormatException)
                    {
                        // Badly formed hex is skipped silently, unlike prefix or length
                        // mismatches, which are logged.
                        continue;
                    }
                }
                else
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}: invalid format for campaign [{1}], skipping.",
                            "GoogleAnalyticsFetcher.GetClickRecords",
                            record.CampaignName),
                        EventSeverity.Information);
                    continue;
                }
            }
            return retval;
        }
    }
}
