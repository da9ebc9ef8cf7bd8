/*
 * Wraps one response-type value so a list of them can be serialized.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    [DataContract]
    public class ResponseType
    {
        public ResponseType()
        {
        }

        [XmlAttribute("Type")]
        [DataMember]
        public EResponseType Type { get; set; }

        public override string ToString()
        {
            // Uses the enum's description, not its name.
            return Type.GetEnumDescription();
        }
    }
}
