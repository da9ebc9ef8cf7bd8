using System.Collections.Generic;
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig
{
    /// <summary>
    /// Legacy rule condition: the parameters a message must match.
    /// </summary>
    [DataContract]
    public class TransportRuleCondition
    {
        public TransportRuleCondition()
        {
            Parameters = new List<TransportRuleParameter>();
        }

        [DataMember]
        public List<TransportRuleParameter> Parameters { get; set; }
    }

    /// <summary>
    /// Legacy rule exception: the parameters that keep a message out of the rule.
    /// </summary>
    [DataContract]
    public class TransportRuleException
    {
        public TransportRuleException()
        {
            Parameters = new List<TransportRuleParameter>();
        }

        [DataMember]
        public List<TransportRuleParameter> Parameters { get; set; }
    }
}
