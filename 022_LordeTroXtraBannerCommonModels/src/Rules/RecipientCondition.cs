/*
 * Rule condition holding recipient entries. Rule.HasWildcardDomains scans its Recipients list for
 * entries of type WildCard. Values returns the same list object, so changes made through it change
 * Recipients. Unlike the sibling conditions, this class does not override ToString.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    [DataContract]
    public class RecipientCondition : BaseCondition
    {
        public RecipientCondition()
        {
            Recipients = new List<Recipient>();
        }

        [DataMember] public List<Recipient> Recipients { get; set; }

        [DataMember]
        [XmlAttribute("IsException")]
        public override bool IsException { get; set; }

        [XmlIgnore]
        [IgnoreDataMember]
        public override object Values
        {
            get { return Recipients; }
            set
            {
                // A null or non-List<Recipient> value is dropped and the existing list is kept.
                if (!(value is List<Recipient>))
                    return;

                Recipients = (List<Recipient>) value;
            }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public override string DataElementName
        {
            get { return "selected recipients or domains"; }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public override string TextFormat
        {
            // The single placeholder {0} takes the described values.
            get { return "sent to {0}"; }
        }
    }
}
