/*
 * Holds the signature service settings: an enabled flag, an endpoint, and two refresh intervals.
 */
using System.Runtime.Serialization;
using LordeTro.XtraBanner.Common.Models.Signatures;

namespace LordeTro.XtraBanner.Common.Models.Config
{
    [DataContract]
    public class UnifiedSignatureServiceConfig
    {
        public UnifiedSignatureServiceConfig() : this(false) { }

        /// <summary>
        /// The flag is ignored. The service starts disabled, the endpoint points at localhost with
        /// ports 5791 and 5792, and both refresh intervals are 60, in units not stated here.
        /// </summary>
        public UnifiedSignatureServiceConfig(bool useDefaultValues)
        {
            SignatureServiceEnabled = false;
            SignatureServiceEndpoint = new UnifiedSignatureServiceEndpoint {UnifiedSignatureServiceAddress = "localhost", UnifiedSignatureServicePort = 5791, UnifiedSignatureServiceFileTransferPort = 5792};
            SignatureServiceDataSourceRefreshInterval = 60;
            SignatureServiceSignaturesRefreshInterval = 60;
        }

        [DataMember]
        public bool SignatureServiceEnabled { get; set; }

        [DataMember]
        public UnifiedSignatureServiceEndpoint SignatureServiceEndpoint { get; set; }

        [DataMember]
        public int SignatureServiceDataSourceRefreshInterval { get; set; }

        [DataMember]
        public int SignatureServiceSignaturesRefreshInterval { get; set; }

     
    }
}
