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

        [DataMember]
        public List<Recipient> Senders { get; set; }

        public override string ToString()
        {
            return string.Join(" or ", Senders.Select(s => s.Address).ToArray());
        }

        [XmlAttribute("IsException"), DataMember]
        public override bool IsException { get; set; }

        [IgnoreDataMember, XmlIgnore]
        public override object Values
        {
            get { return Senders; }
            // Only a List<Recipient> is accepted; any other value, null included, is dropped and
            // Senders stays as it was.
            set
            {
                var senders = value as List<Recipient>;
                if (senders == null)
                    return;

                Senders = senders;
            }
        }

        [IgnoreDataMember, XmlIgnore]
        public override string DataElementName
        {
            get { return "selected senders or groups"; }
        }

        [IgnoreDataMember, XmlIgnore]
        public override string TextFormat
        {
            get { return "sent from {0}"; }
        }
    }
}
