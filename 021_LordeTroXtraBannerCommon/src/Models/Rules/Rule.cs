/*
 * Defines a serializable banner rule: name, priority, enabled flag, a date window, a mixed list of
 * conditions and exceptions told apart by IsException, and the campaigns it applies. The counting
 * properties and the query methods read that single list, filtering it by IsException or by
 * concrete condition type. The constructor gives each rule a fresh Guid and starts it disabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LordeTro.XtraBanner.Common.Models.Campaigns;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    [DataContract]
    public class Rule
    {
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

        [XmlAttribute("Id"), DataMember]
        public Guid RuleId { get; set; }

        [XmlAttribute("Name"), DataMember]
        public string Name { get; set; }

        [DataMember]
        [XmlElement(DataType = "dateTime", Type = typeof(DateTime))]
        public DateTime StartDate { get; set; }

        [XmlElement(DataType = "dateTime", Type = typeof(DateTime)), DataMember]
        public DateTime EndDate { get; set; }

        [XmlAttribute("Priority"), DataMember]
        public int Priority { get; set; }

        [XmlAttribute("Enabled"), DataMember]
        public bool Enabled { get; set; }

        [XmlAttribute("RuleType"), DataMember]
        public RuleType RuleType { get; set; }

        [DataMember]
        public List<BaseCondition> ConditionsAndExceptions { get; set; }

        [DataMember]
        public List<Campaign> Campaigns { get; set; }

        [XmlIgnore]
        public int TotalConditions
        {
            // Conditions and exceptions share one list, so these four properties split it by
            // IsException. The list must not be null.
            get { return ConditionsAndExceptions.Count(c => !c.IsException); }
        }

        [XmlIgnore]
        public int TotalExceptions
        {
            get { return ConditionsAndExceptions.Count(c => c.IsException); }
        }

        [XmlIgnore]
        public bool HasConditions
        {
            get { return ConditionsAndExceptions.Any(c => !c.IsException); }
        }

        [XmlIgnore]
        public bool HasExceptions
        {
            get { return ConditionsAndExceptions.Any(c => c.IsException); }
        }

        /// <summary>
        /// True when now is on or after StartDate and on or before EndDate, or when EndDate is
        /// unset. Year 1 is DateTime's default value, so a rule starting 1 March with no end date
        /// stays valid indefinitely from 1 March.
        /// </summary>
        public bool IsDateValidNow()
        {
            return (DateTime.Now.CompareTo(StartDate) >= 0 && DateTime.Now.CompareTo(EndDate) <= 0
                    || (DateTime.Now.CompareTo(StartDate) >= 0 && this.EndDate.Year == 1));
        }

        /// <summary>
        /// Looks at recipient and sender entries in both conditions and exceptions. Any wildcard
        /// entry returns true.
        /// </summary>
        public bool HasWildcardDomains()
        {
            if (!ConditionsAndExceptions.Any())
                return false;

            if (ConditionsAndExceptions.OfType<RecipientCondition>().Any(c => c.Recipients.Any(r => r.Type == UserType.WildCard)))
                return true;

            if (ConditionsAndExceptions.OfType<SenderCondition>().Any(c => c.Senders.Any(r => r.Type == UserType.WildCard)))
                return true;

            return false;
        }

        /// <summary>
        /// Only sender entries are checked for groups. Recipient conditions are not examined here.
        /// </summary>
        public bool HasGroupReferences()
        {
            if (!ConditionsAndExceptions.Any())
                return false;

            if (ConditionsAndExceptions.OfType<SenderCondition>().Any(c => c.Senders.Any(s => s.Type == UserType.Group)))
                return true;

            return false;
        }

        /// <summary>
        /// Evaluated lazily, so changes to the conditions before enumeration are reflected. Groups
        /// from exceptions are included too.
        /// </summary>
        public IEnumerable<string> GetReferencedGroups()
        {
            return ConditionsAndExceptions.OfType<SenderCondition>().SelectMany(c => c.Senders)
                .Where(s => s.Type == UserType.Group)
                .Select(s => s.Address);
        }

        /// <summary>
        /// Yields campaigns whose banners all hide the powered-by text. A campaign with no banners
        /// is also yielded, because All is true on an empty sequence.
        /// </summary>
        public IEnumerable<Campaign> GetCampaignsWithoutPoweredBy()
        {
            foreach (Campaign campaign in this.Campaigns)
            {
                if (campaign.Banners.All(b => b.HidePoweredBy))
                {
                    yield return campaign;
                }
            }
        }
    }
}
