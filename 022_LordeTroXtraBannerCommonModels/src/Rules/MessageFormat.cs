/*
 * Wraps one EMessageFormat value for DataContract and XML serialization, with XmlSerializer
 * writing it as a Format attribute. ToString shows its description.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{

    [DataContract]
    public class MessageFormat
    {
        public MessageFormat()
        {
        }

        [DataMember]
        [XmlAttribute("Format")]
        public EMessageFormat Format { get; set; }

        public override string ToString()
        {
            return EnumExtensions.GetEnumDescription(Format);
        }
    }

}
