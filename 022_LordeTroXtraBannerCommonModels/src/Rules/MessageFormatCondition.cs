/*
 * Rule condition that matches a list of message formats. Values exposes that list through the
 * untyped BaseCondition contract, and the text properties supply phrases for describing the
 * condition.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{

    [DataContract]
    public class MessageFormatCondition : BaseCondition
    {
        public MessageFormatCondition()
        {
            MessageFormats = new List<MessageFormat>();
        }

        [DataMember]
        public List<MessageFormat> MessageFormats { get; set; }

        public override string ToString()
        {
            // Uses enum names, not Description text: two formats A and B give "A or B", and an
            // empty list gives an empty string.
            return string.Join(" or ", MessageFormats.Select(s => s.Format.ToString()).ToArray());
        }

        [XmlAttribute("IsException")]
        [DataMember]
        public override bool IsException { get; set; }

        [XmlIgnore]
        [IgnoreDataMember]
        public override object Values
        {
            get
            {
                return MessageFormats;
            }
            set
            {
                // Anything other than a List<MessageFormat>, including null, is ignored, and the
                // current list is kept.
                var l = value as List<MessageFormat>;
                if (l == null) return;

                MessageFormats = l;
            }
        }
        [IgnoreDataMember]
        [XmlIgnore]
        public override string DataElementName
        {
            get
            {
                return "these email message format(s)";
            }
        }
        [IgnoreDataMember]
        [XmlIgnore]
        public override string TextFormat
        {
            get
            {
                return "the message format is {0}";
            }
        }
    }

}
