/*
 * Holds one client IP address as text with an integer key, for data-contract transfer and storage.
 * The IPAddress constructor stores the address's ToString form. IsValid parses the stored string
 * again, so text set directly through the property is only checked there.
 */
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Net;
using System.Runtime.Serialization;
using LordeTro.UnifiedSignature.Common.Classes;

namespace LordeTro.UnifiedSignature.Common.Models.Client
{
    [DataContract]
    public sealed class UnifiedSignatureServiceClientIpAddress
    {
        #region Constructors

        public UnifiedSignatureServiceClientIpAddress()
        {
  
        }

        public UnifiedSignatureServiceClientIpAddress(IPAddress ipAddress)
        {
            // A null address throws the project's invalid-address exception before ToString is
            // called.
            if (ipAddress == null) throw new InvalidUnifiedSignatureServiceClientIpAddressException();
            UnifiedSignatureServiceClientIpAddressIpAddress = ipAddress.ToString();

        }

        #endregion

        #region Properties

        [DataMember]
        [Key]
        [Column(Order = 0)]
        public int UnifiedSignatureServiceClientIpAddressId { get; set; }

        [DataMember]
        [Required]
        [Column(Order = 1)]
        public string UnifiedSignatureServiceClientIpAddressIpAddress { get; set; }

        #endregion

        #region Methods

        public static bool IsValid(UnifiedSignatureServiceClientIpAddress unifiedSignatureServiceClientIpAddress)
        {
            if (unifiedSignatureServiceClientIpAddress == null) return true;
            if (unifiedSignatureServiceClientIpAddress.UnifiedSignatureServiceClientIpAddressIpAddress == null) return false;
            IPAddress ipAddress;
            return IPAddress.TryParse(unifiedSignatureServiceClientIpAddress.UnifiedSignatureServiceClientIpAddressIpAddress, out ipAddress);
        }

        public override string ToString()
        {
            // Null until an address has been set.
            return UnifiedSignatureServiceClientIpAddressIpAddress;
        }

        #endregion
    }
}
