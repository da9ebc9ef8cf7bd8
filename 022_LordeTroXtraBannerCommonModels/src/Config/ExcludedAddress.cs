/*
 * Records one recipient address, whether it is currently excluded, and its change history.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class ExcludedAddress
    {
        public ExcludedAddress()
        {
            // History starts as an empty list, so it is never null unless it is reassigned.
            History = new List<ItemHistory>();
        }

        [DataMember]
        [XmlAttribute("EmailAddress")]
        public string EmailAddress { get; set; }

        /// <summary>
        /// AgentSiteData turns only entries with IsExcluded set to true into recipients.
        /// </summary>
        [XmlAttribute("IsExcluded")]
        [DataMember]
        public bool IsExcluded { get; set; }

        [DataMember]
        public List<ItemHistory> History { get; set; }
    }
}
