/*
 * Rule condition over a list of subject keywords marked as removable, serialized by data contract
 * and XML. Keywords is the stored data. Values hands out the same list untyped and is excluded
 * from serialization. ToString lists the keywords, and TextFormat and DataElementName provide its
 * descriptive text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    [DataContract]
    public class RemovableSubjectKeywordCondition : BaseCondition
    {
        public RemovableSubjectKeywordCondition()
        {
            Keywords = new List<string>();
        }

        [DataMember]
        public List<string> Keywords { get; set; }

        public override string ToString()
        {
            // Keywords are joined as they stand: "a" and "b" give "a or b", and a null entry
            // becomes an empty segment.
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
                // Ignores null or any other type, leaving Keywords unchanged.
                if (!(value is List<string>))
                    return;

                Keywords = (List<string>) value;
            }
        }

        [IgnoreDataMember]
        [XmlIgnore]
        public override string DataElementName
        {
            get { return "removable keywords"; }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public override string TextFormat
        {
            get { return "the subject contains blocked {0}"; }
        }
    }
}
