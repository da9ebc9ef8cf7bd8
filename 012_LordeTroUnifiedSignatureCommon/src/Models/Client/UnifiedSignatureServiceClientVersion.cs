/*
 * Holds one client version as text with an integer key, for data-contract transfer and storage.
 * The Version constructor stores the ToString form. IsValid parses the string again with
 * Version.TryParse, so text assigned directly through the property is only checked there.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Runtime.Serialization;
using LordeTro.UnifiedSignature.Common.Classes;

namespace LordeTro.UnifiedSignature.Common.Models.Client
{
    [DataContract]
    public sealed class UnifiedSignatureServiceClientVersion
    {
        #region Constructors

        public UnifiedSignatureServiceClientVersion()
        {
        }

        public UnifiedSignatureServiceClientVersion(Version version)
        {
            // A null version throws the project's invalid-version exception before ToString is
            // called.
            if (version == null) throw new InvalidUnifiedSignatureServiceClientVersionException();
            // Version.ToString lists only the defined components: new Version(1, 2, 3) becomes
            // "1.2.3".
            UnifiedSignatureServiceClientVersionVersion = version.ToString();
        }

        #endregion

        #region Properties

        [DataMember]
        [Key]
        [Column(Order = 0)]
        public int UnifiedSignatureServiceClientVersionId { get; set; }

        [DataMember]
        [Required]
        [Column(Order = 1)]
        public string UnifiedSignatureServiceClientVersionVersion { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// A null instance returns true and null text returns false. Otherwise Version.TryParse
        /// decides: "1.2.3" gives true, but "1" gives false because it needs two to four
        /// components.
        /// </summary>
        public static bool IsValid(UnifiedSignatureServiceClientVersion unifiedSignatureServiceClientVersion)
        {
            if (unifiedSignatureServiceClientVersion == null) return true;
            if (unifiedSignatureServiceClientVersion.UnifiedSignatureServiceClientVersionVersion == null) return false;
            Version version;
            return Version.TryParse(unifiedSignatureServiceClientVersion.UnifiedSignatureServiceClientVersionVersion, out version);
        }

        public override string ToString()
        {
            // Null until a version has been set.
            return UnifiedSignatureServiceClientVersionVersion;
        }

        #endregion
    }
}
