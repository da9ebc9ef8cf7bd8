using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.XtraBanner.Common.Models.Rules;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class AgentSiteData
    {
        public AgentSiteData()
            : this(false)
        {
        }

        public AgentSiteData(bool useDefaultValues)
        {
            SignatureServiceEnabled = false;
            DoNotEnrich = new DoNotEnrichConfig(useDefaultValues);
            DirectoryConfig = new DirectoryConfig(useDefaultValues);

            Rules = new List<Rule>();
            Directory = new List<DirectoryItem>();
        }

        public AgentSiteData(string siteId, SiteConfig siteConfig)
            : this(true)
        {
            SiteId = siteId;

            DoNotEnrich = siteConfig.DoNotEnrich;

            foreach (var ruleTypeGroup in siteConfig.Rules.GroupBy(r => r.RuleType))
            {
                foreach (var rule in ruleTypeGroup.Where(r => r.Enabled))
                {
                    Rules.Add(rule);

                    if ((rule.StartDate.Year == 1) && (rule.EndDate.Year == 1) &&
                        (!rule.ConditionsAndExceptions.Any())) break;
                }
            }

            SignatureServiceEnabled = siteConfig.SignatureServiceConfig.SignatureServiceEnabled;

            if (!Rules.Any()) return;

            DirectoryConfig.Mode = siteConfig.DirectoryConfig.Mode;

            var doNotEnrichRecipents =
                siteConfig.ExcludedRecipients
                    .Where(r => r.IsExcluded);

            if (!doNotEnrichRecipents.Any()) return;

            var doNotEnrichIncluded =
                doNotEnrichRecipents.Select(
                    r => new Recipient {Address = r.EmailAddress, Type = UserType.Contact});

            var doNotEnrichCondition = new RecipientCondition
            {
                Recipients = doNotEnrichIncluded.ToList()
            };

            var doNotEnrichRule = new Rule
            {
                RuleId = new Guid("7A3CF8AA-BB54-4007-B3A1-89925DD71A66"),
                Name = "Do Not Enrich (Auto-generated)",
                Enabled = true,
                Priority = 0,
                ConditionsAndExceptions = {doNotEnrichCondition},
                RuleType = RuleType.BannerRule
            };

            Rules.Insert(0, doNotEnrichRule);
        }

        [DataMember] public string SiteId { get; set; }


        [DataMember] public DoNotEnrichConfig DoNotEnrich { get; set; }

        [DataMember] public DirectoryConfig DirectoryConfig { get; set; }

        [DataMember] public List<Rule> Rules { get; set; }

        [DataMember] public List<DirectoryItem> Directory { get; set; }

        [DataMember] public bool SignatureServiceEnabled { get; set; }

        public DateTime LastUpdate { get; set; }
    }
}
