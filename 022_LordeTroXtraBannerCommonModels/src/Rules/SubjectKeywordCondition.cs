/*
 * Rule condition over a list of subject keywords, serialized by data contract and XML with
 * IsException as an attribute. Keywords is the stored list. Values returns that same instance
 * untyped and is excluded from serialization. ToString and TextFormat produce text about it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    [DataContract]
    public class SubjectKeywordCondition : BaseCondition
    {
        public SubjectKeywordCondition()
        {
            Keywords = new List<string>();
        }

        [DataMember]
        public List<string> Keywords { get; set; }

        public override string ToString()
        {
            // With ["sale", "offer"] this returns "sale or offer"; with no keywords it returns an
            // empty string.
            return string.Join(" or ", Keywords.ToArray());
        }

        [DataMember]
        [XmlAttribute("IsException")]
        public override bool IsException { get; set; }

        [XmlIgnore]
        [IgnoreDataMember]
        public override object Values
        {
            get { return Keywords; }
            set
            {
                // Null or non-List<string> input is discarded without error.
                if (!(value is List<string>))
                    return;

                Keywords = (List<string>) value;
            }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public override string DataElementName
        {
            get { return "specific words"; }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public override string TextFormat
        {
            get { return "with {0} in the subject"; }
        }
    }
}
