/*
 * Serializable address entry whose Type tells Rule how to read Address: Rule looks for WildCard
 * and Group entries.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Rules
{
    [DataContract]
    public class Recipient
    {
        #region Constructors

        public Recipient()
        {
        }

        #endregion

        #region Properties

        [DataMember]
        [XmlAttribute("Address")]
        public string Address { get; set; }

        [DataMember]
        [XmlAttribute("Type")]
        public UserType Type { get; set; }

        #endregion

        /// <summary>
        /// May return null when no Address has been set.
        /// </summary>
        public override string ToString()
        {
            return Address;
        }
    }
}
