using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class ItemHistory
    {
        public ItemHistory()
        {
        }

        [XmlAttribute(AttributeName = "TimeStamp"), DataMember]
        public DateTime TimeStamp { get; set; }

        [XmlAttribute(AttributeName = "ModifiedBy"), DataMember]
        public string ModifiedBy { get; set; }

        [XmlAttribute(AttributeName = "Description"), DataMember]
        public string Description { get; set; }
    }
}
