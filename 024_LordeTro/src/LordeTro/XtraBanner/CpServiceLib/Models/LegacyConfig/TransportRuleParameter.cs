using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.CpServiceLib.Models.LegacyConfig
{
    /// <summary>
    /// One search criterion of a legacy rule condition or exception: its type and its value (a
    /// comma-separated list).
    /// </summary>
    [DataContract]
    public class TransportRuleParameter
    {
        [DataMember]
        public ParameterType Type { get; set; }

        [DataMember]
        public string Value { get; set; }
    }
}
