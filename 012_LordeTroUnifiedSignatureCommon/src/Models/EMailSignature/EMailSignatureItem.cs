using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;

namespace LordeTro.UnifiedSignature.Common.Models.EMailSignature
{
    /// <summary>
    /// Base EMail Signature Entity Type for Generic Comparison
    /// </summary>
    [Serializable]
    [DataContract]
    [KnownType(typeof(EMailSignatureFile))]
    [KnownType(typeof(EMailSignatureGroup))]
    [KnownType(typeof(EMailSignature))]
    [KnownType(typeof(EMailSignatureLanguage))]
    public abstract class EMailSignatureItem

    {
        /// <summary>
        /// Guid for Id
        /// </summary>
        [Key]
        [Required]
        [Column(Order = 0)]
        [DataMember]
        public Guid EMailSignatureItemId { get; set; }



        /// <summary>
        /// Stores the USN (Update Sequence Number) for the Item
        /// </summary>
        [Column(Order = int.MaxValue - 1)]
        [DataMember]
        public long EMailSignatureItemUsn { get; set; }
       

        /// <summary>
        /// Represents the last modified time as provided by Active Directory
        /// </summary>
        [Column(Order = int.MaxValue)]
        [DataMember]
        public DateTime? EMailSignatureItemLastChanged { get; set; }

    }
}
