using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    [DataContract]
    public class Rule
    {
        /// <summary>
        /// New rules start disabled with priority 1 and a fresh id, so they do nothing until
        /// enabled.
        /// </summary>
        public Rule()
        {
            Name = "New Banner Rule";
            ConditionsAndExceptions = new List<BaseCondition>();
            Campaigns = new List<Campaign>();
            Priority = 1;
            Enabled = false;
            RuleId = Guid.NewGuid();
            RuleType = RuleType.BannerRule;
        }

        [DataMember]
        [XmlAttribute("Id")]
        public Guid RuleId { get; set; }

        [DataMember]
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [DataMember]
        [XmlElement(DataType = "dateTime", Type = typeof (DateTime))]
        public DateTime StartDate { get; set; }

        [DataMember]
        [XmlElement(DataType = "dateTime", Type = typeof (DateTime))]
        public DateTime EndDate { get; set; }

        [DataMember]
        [XmlAttribute("Priority")]
        public int Priority { get; set; }

        [DataMember]
        [XmlAttribute("Enabled")]
        public bool Enabled { get; set; }

        [DataMember]
        [XmlAttribute("RuleType")]
        public RuleType RuleType { get; set; }

        [DataMember]
        public List<BaseCondition> ConditionsAndExceptions { get; set; }

        [DataMember]
        public List<Campaign> Campaigns { get; set; }

        #region Methods

        /// <summary>
        /// An unset StartDate is also year 1, so it never blocks the rule.
        /// </summary>
        public bool IsDateValidNow()
        {
            // A rule is active from StartDate through EndDate inclusive, using local time.
            if (DateTime.Now.CompareTo(StartDate) >= 0 && DateTime.Now.CompareTo(EndDate) <= 0)
                return true;
            // An EndDate in year 1 (the DateTime default) means the rule has no end date.
            if (DateTime.Now.CompareTo(StartDate) >= 0 && EndDate.Year == 1)
                return true;
            return false;
        }

        public bool HasWildcardDomains()
        {
            // Both checks cover conditions and exceptions alike.
            if (!ConditionsAndExceptions.Any())
                return false;

            if (ConditionsAndExceptions.OfType<RecipientCondition>()
                .Any(c => c.Recipients.Any(r => r.Type == UserType.WildCard)))
                return true;
            if (ConditionsAndExceptions.OfType<SenderCondition>()
                .Any(c => c.Senders.Any(r => r.Type == UserType.WildCard)))
                return true;
            return false;
        }

        /// <summary>
        /// Only sender conditions are checked; group entries in recipient conditions are not
        /// counted.
        /// </summary>
        public bool HasGroupReferences()
        {
            if (!ConditionsAndExceptions.Any())
                return false;

            if (ConditionsAndExceptions.OfType<SenderCondition>()
                .Any(c => c.Senders.Any(s => s.Type == UserType.Group)))
                return true;

            return false;
        }

        /// <summary>
        /// Evaluated lazily; the result reflects the list when it is enumerated, and duplicate
        /// group addresses are not removed.
        /// </summary>
        public IEnumerable<string> GetReferencedGroups()
        {
            return ConditionsAndExceptions.OfType<SenderCondition>()
                .SelectMany(c => c.Senders)
                .Where(s => s.Type == UserType.Group)
                .Select(s => s.Address);
        }

        /// <summary>
        /// Retrieves all the campaigns associated with this rule, ignoring
        /// those where all banners have hide powered by set to true.
        /// </summary>
        public IEnumerable<Campaign> GetCampaignsWithoutPoweredBy()
        {
            foreach (Campaign campaign in Campaigns)
            {
                // A campaign with no banners passes All, so it is skipped as well.
                if (campaign.Banners.All(b => b.HidePoweredBy))
                    continue;
                yield return campaign;
            }
        }

        /// <summary>
        /// Number of conditions set in the rule.
        /// Excludes exceptions.
        /// </summary>
        [XmlIgnore]
        public int TotalConditions
        {
            get
            {
                // Counts condition entries, not values; a condition with three senders counts
                // once.
                return ConditionsAndExceptions.Count(c => !c.IsException);
            }
        }

        /// <summary>
        /// Number of exceptions set in the rule.
        /// </summary>
        [XmlIgnore]
        public int TotalExceptions
        {
            get
            {
                return ConditionsAndExceptions.Count(c => c.IsException);
            }
        }

        /// <summary>
        /// Call to determine if any of the conditions are set.
        /// Excludes exceptions.
        /// </summary>
        /// <returns>True if there is at least 
        /// one condition set in the rule.</returns>
        [XmlIgnore]
        public bool HasConditions
        {
            get
            {
                return ConditionsAndExceptions.Any(c => !c.IsException);
            }
        }

        /// <summary>
        /// Call to determine if any of the exceptions are set.
        /// </summary>
        /// <returns>True if there is at least 
        /// one exception set in the rule.</returns>
        [XmlIgnore]
        public bool HasExceptions
        {
            get
            {
                return ConditionsAndExceptions.Any(c => c.IsException);
            }
        }

        #endregion
    }
}
