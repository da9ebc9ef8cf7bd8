/*
 * A rule condition, or exception when IsException is set, that lists the email message types it
 * covers. ToString joins the type names with " or ", so two types yield "A or B". TextFormat has
 * one {0} placeholder for the description text. Values exposes the list untyped for generic
 * editing code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    [DataContract]
    public class MessageTypeCondition : BaseCondition
    {
        public MessageTypeCondition()
        {
            MessageTypes = new List<MessageType>();
        }

        [DataMember]
        public List<MessageType> MessageTypes { get; set; }

        public override string ToString()
        {
            return string.Join(" or ", MessageTypes.Select(s => s.Type.ToString()).ToArray());
        }

        [XmlAttribute("IsException"), DataMember]
        public override bool IsException { get; set; }

        [IgnoreDataMember, XmlIgnore]
        public override object Values
        {
            get { return MessageTypes; }
            // Anything other than a List<MessageType> is silently ignored, and the current list is
            // kept. That includes null and arrays.
            set
            {
                var types = value as List<MessageType>;
                if (types == null)
                    return;

                MessageTypes = types;
            }
        }

        [IgnoreDataMember, XmlIgnore]
        public override string DataElementName
        {
            get { return "these email message type(s)"; }
        }

        [IgnoreDataMember, XmlIgnore]
        public override string TextFormat
        {
            get { return "the message type is {0}"; }
        }
    }
}
