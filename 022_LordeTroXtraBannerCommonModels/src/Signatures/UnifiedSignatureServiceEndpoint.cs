/*
 * Carries the address and two ports, one for the service and one for file transfer, needed to
 * reach the unified signature service.
 */
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Signatures
{

    [DataContract]
    public class UnifiedSignatureServiceEndpoint
    {
        public UnifiedSignatureServiceEndpoint() { }

        [DataMember]
        public string UnifiedSignatureServiceAddress { get; set; }

        [DataMember]
        public int UnifiedSignatureServicePort { get; set; }

        [DataMember]
        public int UnifiedSignatureServiceFileTransferPort { get; set; }
    }

}
