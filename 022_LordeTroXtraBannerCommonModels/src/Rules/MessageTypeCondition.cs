/*
 * Rule condition that matches on a list of email message types and is stored through both
 * data-contract and XML serialization. The typed MessageTypes list holds the data. The untyped
 * Values property returns that same list object for generic callers and is never serialized
 * itself. ToString, DataElementName and TextFormat supply the text describing the condition.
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
            // Starts empty so a new instance's ToString and Values never meet a null list.
            MessageTypes = new List<MessageType>();
        }

        [DataMember]
        public List<MessageType> MessageTypes { get; set; }

        public override string ToString()
        {
            // Joins each entry's Type name with " or ", so two entries give "A or B" and an empty
            // list gives an empty string.
            return string.Join(" or ", MessageTypes.Select(s => s.Type.ToString()).ToArray());
        }

        [DataMember]
        [XmlAttribute("IsException")]
        public override bool IsException { get; set; }

        [XmlIgnore]
        [IgnoreDataMember]
        public override object Values
        {
            get { return MessageTypes; }
            set
            {
                // A null or differently typed value fails the is test and is ignored, so the
                // current list stays.
                if (!(value is List<MessageType>))
                    return;

                MessageTypes = (List<MessageType>) value;
            }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public override string DataElementName
        {
            get { return "these email message type(s)"; }
        }

        [XmlIgnore]
        [IgnoreDataMember]
        public override string TextFormat
        {
            get { return "the message type is {0}"; }
        }
    }
}
