/*
 * Maps each rule to the ids of its campaigns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordeTro.XtraBanner.Common.Models.Campaigns;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    public static class Extensions
    {
        /// <summary>
        /// Gets a dictionary of rule and campaign hierarchy.
        /// </summary>
        /// <param name="rules">Rules to process.</param>
        /// <returns>Dictionary of rules and campaigns</returns>
        public static IDictionary<Guid, IEnumerable<Guid>> GetIdHierarchy(this IEnumerable<LordeTro.XtraBanner.Common.Models.Rules.Rule> rules)
        {
            // Each non-null rule gives one entry keyed by RuleId, and null rules are skipped.
            var rulesWithCampaigns = new Dictionary<Guid, IEnumerable<Guid>>();
            foreach (var rule in rules)
            {
                if (rule != null)
                {
                    // A rule whose Campaigns is null or empty maps to an empty list rather than
                    // null.
                    var campaigns = rule.Campaigns == null || rule.Campaigns.Count <= 0 ? new List<Guid>() : rule.Campaigns.Select(c => c.Id).ToList();
                    // Dictionary.Add throws if two rules share a RuleId.
                    rulesWithCampaigns.Add(rule.RuleId, campaigns);
                }
            }
            return rulesWithCampaigns;
        }
    }
}
