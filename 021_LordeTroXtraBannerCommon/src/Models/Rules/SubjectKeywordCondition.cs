/*
 * A rule condition, or exception, that lists subject keywords. ToString joins them as "x or y",
 * TextFormat places that in "with {0} in the subject", and Values exposes the keyword list
 * untyped.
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
            return string.Join(" or ", Keywords.ToArray());
        }

        [XmlAttribute("IsException"), DataMember]
        public override bool IsException { get; set; }

        [IgnoreDataMember, XmlIgnore]
        public override object Values
        {
            get { return Keywords; }
            // A value that is not a List<string>, null included, is ignored, and Keywords keeps
            // its existing list.
            set
            {
                var keywords = value as List<string>;
                if (keywords == null)
                    return;

                Keywords = keywords;
            }
        }

        [IgnoreDataMember, XmlIgnore]
        public override string DataElementName
        {
            get { return "specific words"; }
        }

        [IgnoreDataMember, XmlIgnore]
        public override string TextFormat
        {
            get { return "with {0} in the subject"; }
        }
    }
}
