/*
 * Rule condition holding a list of ResponseType wrappers, serialized by data contract and XML.
 * Values exposes the same list untyped for generic code and is itself never serialized.
 * IsException is written as an XML attribute, and Rule counts it to separate conditions from
 * exceptions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    [DataContract]
    public class ResponseTypeCondition : BaseCondition
    {
        public ResponseTypeCondition()
        {
            ResponseTypes = new List<ResponseType>();
        }

        [DataMember]
        public List<ResponseType> ResponseTypes { get; set; }

        public override string ToString()
        {
            // Uses each Type's plain enum name rather than ResponseType.ToString, so the text
            // shows names, not descriptions, joined by " or ".
            return string.Join(" or ", ResponseTypes.Select(s => s.Type.ToString()).ToArray());
        }

        [DataMember]
        [XmlAttribute("IsException")]
        public override bool IsException { get; set; }

        [XmlIgnore]
        [IgnoreDataMember]
        public override object Values
        {
            get { return ResponseTypes; }
            set
            {
                // Only a List<ResponseType> replaces the list; null or other types are ignored.
                if (!(value is List<ResponseType>))
                    return;

                ResponseTypes = (List<ResponseType>) value;
            }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public override string DataElementName
        {
            get { return "these email message response type(s)"; }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public override string TextFormat
        {
            get { return "the response type is {0}"; }
        }
    }
}
