/*
 * Rule condition listing sender entries, reusing the Recipient type. Rule reads Senders in three
 * places: for WildCard entries, for Group entries, and to return the Address of each Group entry
 * as a referenced group. Values shares the same list untyped and is kept out of serialization.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    [DataContract]
    public class SenderCondition : BaseCondition
    {
        public SenderCondition()
        {
            Senders = new List<Recipient>();
        }

        /// <summary>
        /// Entries of type Group carry a group name in Address, which Rule.GetReferencedGroups
        /// returns.
        /// </summary>
        [DataMember] public List<Recipient> Senders { get; set; }

        public override string ToString()
        {
            // Joins each sender's Address with " or "; an empty list yields an empty string.
            return string.Join(" or ", Senders.Select(s => s.Address).ToArray());
        }

        [DataMember]
        [XmlAttribute("IsException")]
        public override bool IsException { get; set; }


        [XmlIgnore]
        [IgnoreDataMember]
        public override object Values
        {
            get { return Senders; }
            set
            {
                // Anything other than a List<Recipient>, null included, is ignored.
                if (!(value is List<Recipient>))
                    return;

                Senders = (List<Recipient>)value;
            }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public override string DataElementName
        {
            get { return "selected senders or groups"; }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public override string TextFormat
        {
            get { return "sent from {0}"; }
        }
    }
}
