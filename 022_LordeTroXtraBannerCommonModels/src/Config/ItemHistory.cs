/*
 * Records one history entry for an item: when it changed, who changed it, and a description, each
 * serialized as an XML attribute.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class ItemHistory
    {
        [DataMember]
        [XmlAttribute("TimeStamp")]
        public DateTime TimeStamp { get; set; }

        [XmlAttribute("ModifiedBy")]
        [DataMember]
        public string ModifiedBy { get; set; }

        [XmlAttribute("Description")]
        [DataMember]
        public string Description { get; set; }
    }
}
