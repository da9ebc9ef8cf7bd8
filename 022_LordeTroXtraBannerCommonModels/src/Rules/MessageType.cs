/*
 * Wraps one EMessageType value for DataContract and XML serialization, with XmlSerializer writing
 * it as a Type attribute. ToString shows its description.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{

    [DataContract]
    public class MessageType
    {
        public MessageType()
        {
        }

        [DataMember]
        [XmlAttribute("Type")]
        public EMessageType Type { get; set; }

        public override string ToString()
        {
            return EnumExtensions.GetEnumDescription(Type);
        }
    }

}
