using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    /// <summary>
    /// A rule condition, or exception, over the message response types it covers. ToString joins
    /// the type names with " or ". TextFormat is a one-placeholder sentence, and DataElementName
    /// labels the list. Values gives untyped access to the same list.
    /// </summary>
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
            return string.Join(" or ", ResponseTypes.Select(s => s.Type.ToString()).ToArray());
        }

        [XmlAttribute("IsException"), DataMember]
        public override bool IsException { get; set; }

        [IgnoreDataMember, XmlIgnore]
        public override object Values
        {
            get { return ResponseTypes; }
            // A value that is not a List<ResponseType>, null included, is ignored. ResponseTypes
            // then keeps its previous list.
            set
            {
                var types = value as List<ResponseType>;
                if (types == null)
                    return;

                ResponseTypes = types;
            }
        }

        [IgnoreDataMember, XmlIgnore]
        public override string DataElementName
        {
            get { return "these email message response type(s)"; }
        }

        [IgnoreDataMember, XmlIgnore]
        public override string TextFormat
        {
            get { return "the response type is {0}"; }
        }
    }
}
