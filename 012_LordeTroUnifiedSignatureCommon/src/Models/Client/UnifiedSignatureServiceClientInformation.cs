/*
 * Describes one client of the unified signature service as a data-contract type, with
 * data-annotation keys, length limits and column order for storage. IsValid requires the name and
 * the version, and ToString returns the name. The callback reference is carried on the object but
 * is not part of the data contract.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Interfaces;

namespace LordeTro.UnifiedSignature.Common.Models.Client
{
    [DataContract]
    public sealed class UnifiedSignatureServiceClientInformation
    {
        #region Constructors
        public UnifiedSignatureServiceClientInformation() {}

        #endregion

        #region Properties

        /// <summary>
        /// The Guid key is a value type, so it always has a value; Required cannot catch a missing
        /// key, and IsValid does not check it.
        /// </summary>
        [Key]
        [DataMember]
        [Column(Order = 0)]
        [Required]
        public Guid UnifiedSignatureServiceClientInformationId { get; set; }

        [DataMember]
        [Column(Order = 1)]
        [MaxLength(2000)]
        [Required]
        public string UnifiedSignatureServiceClientInformationName { get; set; }

        /// <summary>
        /// A bool always holds a value, so Required is met even if the flag was never set; it then
        /// reads false.
        /// </summary>
        [DataMember]
        [Column(Order = 2)]
        [Required]
        public bool UnifiedSignatureServiceClientInformationApproved { get; set; }

        /// <summary>
        /// Nullable, so a client that has never synchronised keeps null rather than a default date.
        /// </summary>
        [DataMember]
        [Column(Order = 3)]
        public DateTime? UnifiedSignatureServiceClientInformationLastSynched { get; set; }

        [DataMember]
        [Column(Order = 4)]
        [MaxLength(2000)]
        public string UnifiedSignatureServiceClientInformationHostName { get; set; }

        [DataMember]
        [Column(Order = 5)]
        public UnifiedSignatureServiceClientType UnifiedSignatureServiceClientInformationClientType { get; set; }

        [DataMember]
        [Column(Order = 6)]
        [MaxLength(2000)]
        public string UnifiedSignatureServiceClientInformationUserName { get; set; }

        [DataMember]
        [Column(Order = 7)]
        public Version UnifiedSignatureServiceClientInformationVersion { get; set; }

        [DataMember]
        [Column(Order = 8)]
        public DateTime? UnifiedSignatureServiceClientInformationTimeConnected { get; set; }

        [DataMember]
        [Column(Order = 9)]
        [MaxLength(100)]
        public string UnifiedSignatureServiceClientInformationIpAddress { get; set; }

        [DataMember]
        [Column(Order = 10)]
        [MaxLength(200)]
        public string UnifiedSignatureServiceClientOperatingSystem { get; set; }

        /// <summary>
        /// It has no DataMember attribute, so DataContractSerializer leaves it out and it exists
        /// only on the live object.
        /// </summary>
        public IUnifiedSignatureServiceCallback UnifiedSignatureServiceClientInformationCallback { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// A null instance counts as valid, so callers that need an instance must check for null
        /// themselves. Only the name and the version are tested: an object with a name, a version
        /// and a null host name still returns true.
        /// </summary>
        public static bool IsValid(UnifiedSignatureServiceClientInformation unifiedSignatureServiceClientInformation)
        {
            if (unifiedSignatureServiceClientInformation == null) return true;
            if (unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationName == null) return false;
            if (unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationVersion == null) return false;
            return true;
        }

        public override string ToString()
        {
            // Returns null when no name has been set.
            return UnifiedSignatureServiceClientInformationName;
        }

        #endregion
      }
}
