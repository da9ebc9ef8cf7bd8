/*
 * Specialises Rule into a signature rule that carries at most one campaign. The hiding Campaigns
 * property trims any longer list to its first element. It also mirrors the stored list into the
 * base property, so both views agree after each assignment through this type.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using LordeTro.XtraBanner.Common.Models.Campaigns;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    class SignatureRule : Rule
    {
        public SignatureRule()
        {
            this.Name = "New Signature Rule";
            this.ConditionsAndExceptions = new List<BaseCondition>();
            // The base constructor has already run. This assignment goes through the hiding
            // setter, which fills both _campaigns and base.Campaigns.
            this.Campaigns = new List<Campaign>(1);
            this.Priority = 1;
            this.Enabled = false;
            this.RuleId = Guid.NewGuid();
            this.RuleType = RuleType.SignatureRule;
        }

        private List<Campaign> _campaigns;

        /// <summary>
        /// Hides Rule.Campaigns; the setter hands the same list to the base, so code holding this
        /// object as a Rule reads this one too.
        /// </summary>
        [DataMember]
        public new List<Campaign> Campaigns 
        {
            get
            {
                return this._campaigns;
            }
            set
            {
                // Only the first campaign is kept: assigning three campaigns stores a new one-item
                // list holding the first. Assignments made through a Rule-typed reference use the
                // base setter and skip this limit.
                if (value != null && value.Count > 1)
                {
                    this._campaigns = new List<Campaign>(1) { value[0] };
                }
                else
                {
                    this._campaigns = value;
                }
                base.Campaigns = this._campaigns;
            }
        }
    }
}
