using System;
using System.Collections.Generic;
using LordeTro.XtraBanner.Common.Models.Campaigns;
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    /// <summary>
    /// Signature rules keep at most one campaign.
    /// </summary>
    internal class SignatureRule : Rule
    {
        #region fields

        private List<Campaign> _campaigns;

        #endregion

        #region Constructors

        public SignatureRule()
        {
            Name = "New Signature Rule";
            ConditionsAndExceptions = new List<BaseCondition>();
            Campaigns = new List<Campaign>(1);
            Priority = 1;
            Enabled = false;
            RuleId = Guid.NewGuid();
            RuleType = RuleType.SignatureRule;
        }

        #endregion

        #region Properties

        /// <summary>
        /// This hides Rule.Campaigns; the setter hands the same list to the base, so code holding
        /// the object as a Rule reads this one too.
        /// </summary>
        [DataMember]
        public new List<Campaign> Campaigns {
            get { return _campaigns; }
            set {
                // With more than one campaign, only the first is kept, in a new list.
                if (value != null && value.Count > 1) {
                    _campaigns = new List<Campaign>(1) { value[0] };
                }
                else {
                    _campaigns = value;
                }
                base.Campaigns = _campaigns;
            }
        }

        #endregion
    }
}
