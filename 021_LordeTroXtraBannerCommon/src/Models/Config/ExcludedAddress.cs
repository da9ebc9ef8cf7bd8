using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class ExcludedAddress
    {
        public ExcludedAddress()
        {
            History = new List<ItemHistory>();
        }

        [XmlAttribute(AttributeName = "EmailAddress")]
        [DataMember]
        public string EmailAddress { get; set; }

        [XmlAttribute(AttributeName = "IsExcluded"), DataMember]
        public bool IsExcluded { get; set; }

        [DataMember]
        public List<ItemHistory> History { get; set; }
    }
}
