/*
 * Declares the store behind banner configuration: rules fetched, added, removed, updated, enabled
 * or disabled and reprioritised by GUID; images kept by file name and served as streams or
 * locations; and site, security and excluded-recipient settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LordeTro.XtraBanner.Common.Models.Config;
using LordeTro.XtraBanner.Common.Models.Rules;
using LordeTro.XtraBanner.Common.Models.Security;

namespace LordeTro.XtraBanner.CpServiceLib.Interfaces
{
    public interface IConfigStore
    {
        Rule GetRule(Guid ruleGuid);

        IEnumerable<Rule> GetRules();

        void AddRule(Rule bannerRule);

        void RemoveRules(IEnumerable<Guid> ruleGuids);

        void UpdateRules(IEnumerable<Rule> rules);

        void ChangeRulesState(IEnumerable<Guid> ruleGuids, bool isEnabled);

        /// <summary>
        /// The boolean only chooses which way the priority value moves; no target value is passed.
        /// </summary>
        void ChangeRulesPriority(IEnumerable<Guid> ruleGuids, bool increasePriorityValue);

        Stream GetImage(string fileName);

        string GetImageLocation(string fileName);

        void PutImage(string fileName, Stream fileStream);

        SiteConfig GetSiteConfig();

        SiteSecurityConfiguration GetSecurityConfiguration();

        /// <summary>
        /// Site and security settings are written together in one call, though each has its own
        /// getter.
        /// </summary>
        void SetConfiguration(SiteConfig siteConfig, SiteSecurityConfiguration securityConfig);

        void AddOrUpdateExcludedRecipient(ExcludedAddress address);
    }
}
