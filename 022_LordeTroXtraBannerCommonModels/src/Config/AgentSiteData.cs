/*
 * Builds the per-site data package that an agent receives from a site's SiteConfig. It filters and
 * orders the site's rules, copies the do-not-enrich, directory and signature-service settings, and
 * can add a generated rule for excluded recipients. The parameterless and flag constructors only
 * create empty or default sub-objects. The SiteConfig constructor chains to the flag constructor
 * with true first and then overwrites parts of that state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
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

        /// <summary>
        /// LastUpdate has no DataMember attribute, so DataContract serialization does not carry it.
        /// </summary>
        public DateTime LastUpdate { get; set; }

        /// <summary>
        /// The flag is passed only to the DoNotEnrich and DirectoryConfig constructors, and both
        /// lists start empty.
        /// </summary>
        public AgentSiteData(bool useDefaultValues)
        {
            SignatureServiceEnabled = false;
            DoNotEnrich = new DoNotEnrichConfig(useDefaultValues);
            DirectoryConfig = new DirectoryConfig(useDefaultValues);
            Rules = new List<Rule>();
            Directory = new List<DirectoryItem>();
        }

        /// <summary>
        /// siteConfig must be non-null, and so must its Rules, SignatureServiceConfig,
        /// DirectoryConfig and ExcludedRecipients, because each is dereferenced without a check.
        /// </summary>
        public AgentSiteData(string siteId, SiteConfig siteConfig)
            : this(true)
        {
            SiteId = siteId;
            DoNotEnrich = siteConfig.DoNotEnrich;

            var rawRules = siteConfig.Rules;
            // Each RuleType group is walked separately, so a break ends only the current group.
            var groupedRules = rawRules.GroupBy(r => r.RuleType);
            foreach (var groupedRule in groupedRules)
            {
                foreach (var rule in groupedRule.Where(r => r.Enabled))
                {
                    Rules.Add(rule);
                    // Year 1 is the default DateTime, so this tests for an unset date. A rule with
                    // no start date, no end date and no conditions or exceptions is kept, and it
                    // ends its group. For example, if a group holds A (dated), then B (undated and
                    // unconditional), then C, the result is A and B, and C is dropped.
                    if (rule.StartDate.Year != 1)
                    {
                        continue;
                    }
                    if (rule.EndDate.Year != 1 || rule.ConditionsAndExceptions.Any())
                    {
                        continue;
                    }

                    break;
                }
            }

            SignatureServiceEnabled = siteConfig.SignatureServiceConfig.SignatureServiceEnabled;

            // With no enabled rules the method returns here, so DirectoryConfig.Mode stays at its
            // default of None and no excluded-recipient rule is added.
            if (!Rules.Any())
            {
                return;
            }

            DirectoryConfig.Mode = siteConfig.DirectoryConfig.Mode;

            // Only addresses whose IsExcluded is true become recipients. If there are none, no
            // generated rule is added.
            var excludedAddresses = siteConfig.ExcludedRecipients.Where(r => r.IsExcluded);
            if (!excludedAddresses.Any())
            {
                return;
            }

            // add as a rule at the top of the list
            var excludedRecipients = excludedAddresses.Select(r => new Recipient
            {
                Address = r.EmailAddress,
                Type = UserType.Contact
            });

            var condition = new RecipientCondition
            {
                Recipients = excludedRecipients.ToList()
            };

            // The generated rule has a fixed RuleId and Priority 0, and its condition lists every
            // excluded address as a Contact recipient.
            var doNotEnrichRule = new Rule
            {
                RuleId = new Guid("7A3CF8AA-BB54-4007-B3A1-89925DD71A66"),
                Name = "Do Not Enrich (Auto-generated)",
                Enabled = true,
                Priority = 0,
                ConditionsAndExceptions = { condition },
                RuleType = RuleType.BannerRule
            };

            // Inserting at index 0 puts this rule ahead of all the filtered site rules.
            Rules.Insert(0, doNotEnrichRule);
        }

        [DataMember]
        public string SiteId { get; set; }

        [DataMember]
        public DoNotEnrichConfig DoNotEnrich { get; set; }

        [DataMember]
        public DirectoryConfig DirectoryConfig { get; set; }


        [DataMember]
        public List<Rule> Rules { get; set; }

        [DataMember]
        public List<DirectoryItem> Directory { get; set; }

        [DataMember]
        public bool SignatureServiceEnabled { get; set; }
    }
}
