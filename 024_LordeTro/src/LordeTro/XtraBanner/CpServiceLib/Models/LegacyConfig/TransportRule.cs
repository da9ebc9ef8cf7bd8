/*
 * Represents a legacy banner rule (name, conditions, exceptions, campaigns, date window, priority
 * and enabled flag) and turns it into the newer Rule model. ToRule copies the scalar fields and
 * converts each campaign. It then walks conditions and exceptions and hands each qualifying
 * entry's parameter to GetConditionOrException, which splits the comma-separated value into
 * senders, recipients or subject keywords. Sender and recipient tokens go through
 * GetRecipientFromString, which reads an optional two-character type prefix and lowercases the
 * address.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using LordeTro.XtraBanner.Common;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using LordeTro.XtraBanner.Common.Models.Rules;

namespace LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig
{
    [DataContract]
    [XmlType(TypeName = "Rule")]
    public sealed class TransportRule
    {
        /// <summary>
        /// The lists are stored exactly as passed. Like the parameterless constructor, this one
        /// assigns a fresh RuleId, so two rules built from identical arguments still get different
        /// ids.
        /// </summary>
        public TransportRule(string name, List<TransportRuleCondition> conditions, List<TransportRuleCampaign> campaigns, List<TransportRuleException> exceptions, DateTime startDate, DateTime endDate, int priority, bool ruleEnabled)
        {
            this.Name = name;
            this.Conditions = conditions;
            this.Campaigns = campaigns;
            this.Exceptions = exceptions;
            this.StartDate = startDate;
            this.EndDate = endDate;
            this.Priority = priority;
            this.Enabled = ruleEnabled;
            this.RuleId = Guid.NewGuid();
        }

        /// <summary>
        /// The defaults give a disabled rule named "New Rule" at priority 1 with empty lists;
        /// StartDate and EndDate stay at DateTime's default value.
        /// </summary>
        public TransportRule()
        {
            this.Name = "New Rule";
            this.Conditions = new List<TransportRuleCondition>();
            this.Campaigns = new List<TransportRuleCampaign>();
            this.Exceptions = new List<TransportRuleException>();
            this.Priority = 1;
            this.Enabled = false;
            this.RuleId = Guid.NewGuid();
        }

        //data attributes
        [DataMember]
        public Guid RuleId { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public List<TransportRuleCondition> Conditions { get; set; }
        [DataMember]
        public List<TransportRuleCampaign> Campaigns { get; set; }
        [DataMember]
        public List<TransportRuleException> Exceptions { get; set; }
        [DataMember]
        [XmlElement(DataType = "dateTime", Type = typeof(DateTime))]
        public DateTime StartDate { get; set; }
        [DataMember]
        [XmlElement(DataType = "dateTime", Type = typeof(DateTime))]
        public DateTime EndDate { get; set; }
        [DataMember]
        public int Priority { get; set; }
        [DataMember]
        public bool Enabled { get; set; }

        //Converts the transport rule to a new configuration rule
        public Rule ToRule()
        {
            // Each campaign is converted through its own ToCampaign, and the resulting rule is
            // always typed as a banner rule whatever the source contained.
            var rule = new Rule
            {
                RuleId = RuleId,
                Name = Name,
                Priority = Priority,
                Enabled = Enabled,
                StartDate = StartDate,
                EndDate = EndDate,
                Campaigns = Campaigns.Select(c => c.ToCampaign()).ToList(),
                RuleType = RuleType.BannerRule
            };

            //Add conditions
            foreach (TransportRuleCondition condition in this.Conditions)
            {
                //As we decided to do Exchange server specific things here we just check if this rule has matching type. The auto generated rules use a single parameter
                if (condition.Parameters.Count == 1 && condition.Parameters[0].Type != ParameterType.All)
                    rule.ConditionsAndExceptions.Add(GetConditionOrException(false, condition.Parameters[0]));
            }

            //Add exceptions
            foreach (TransportRuleException exception in this.Exceptions)
            {
                // Exceptions use the same filter as conditions: an entry contributes only when it
                // has exactly one parameter and that parameter's type is not All, so entries with
                // zero or several parameters are skipped. Passing true marks the result as an
                // exception.
                if (exception.Parameters.Count == 1 && exception.Parameters[0].Type != ParameterType.All)
                    rule.ConditionsAndExceptions.Add(GetConditionOrException(true, exception.Parameters[0]));
            }
            return rule;
        }

        //Gets a condition or an exception from a Transport Rule parameter
        private BaseCondition GetConditionOrException(bool isException, TransportRuleParameter parameter)
        {
            // The parameter type picks the condition class. The value is split on commas with no
            // trimming, so "a,b" yields the two entries "a" and "b", while "a, b" keeps a leading
            // space on the second.
            if (parameter.Type == ParameterType.Senders)
            {
                var condition = new SenderCondition();
                foreach (string s in parameter.Value.Split(','))
                    condition.Senders.Add(GetRecipientFromString(s));

                condition.IsException = isException;
                return condition;
            }

            if (parameter.Type == ParameterType.Recipients)
            {
                var condition = new RecipientCondition();
                foreach (string s in parameter.Value.Split(','))
                    condition.Recipients.Add(GetRecipientFromString(s));

                condition.IsException = isException;
                return condition;
            }

            // Keywords are kept exactly as written, without the lowercasing that recipient
            // addresses get.
            if (parameter.Type == ParameterType.Keywords)
            {
                var condition = new SubjectKeywordCondition();
                foreach(string s in parameter.Value.Split(','))
                    condition.Keywords.Add(s);

                condition.IsException = isException;
                return condition;
            }

            // This branch splits the value the same way as plain keywords but produces the
            // removable-keyword condition class.
            if (parameter.Type == ParameterType.RemovableKeywords)
            {
                var condition = new RemovableSubjectKeywordCondition();
                foreach (string s in parameter.Value.Split(','))
                    condition.Keywords.Add(s);

                condition.IsException = isException;
                return condition;
            }
            
            // This is reached for any parameter type not matched by the four branches above.
            return null;
        }

        //gets a rule's recipient
        private Recipient GetRecipientFromString(string value)
        {
            var recipient = new Recipient();
            if (value.StartsWith("C:"))
            {
                recipient.Address = value.Remove(0, 2).ToLower();
                recipient.Type = UserType.Contact;
            }
            else if (value.StartsWith("U:"))
            {
                recipient.Address = value.Remove(0, 2).ToLower();
                recipient.Type = UserType.MailUser;
            }
            else if (value.StartsWith("D:"))
            {
                recipient.Address = value.Remove(0, 2).ToLower();
                recipient.Type = UserType.Group;
            }
            else if (value.StartsWith("G:"))
            {
                recipient.Address = value.Remove(0, 2).ToLower();
                recipient.Type = UserType.Group;
            }
            else
            {
                // A value without a recognised prefix is treated in full, lowercased, as a contact
                // address.
                recipient.Address = value.ToLower();
                recipient.Type = UserType.Contact;
            }
            return recipient;
        }
    }
}
