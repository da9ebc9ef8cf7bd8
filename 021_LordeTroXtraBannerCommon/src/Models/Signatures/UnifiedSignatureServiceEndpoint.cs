/*
 * Serializable endpoint of the unified signature service: its host address, its main port and a
 * separate port for file transfer.
 */
using System.Runtime.Serialization;

namespace LordeTro.XtraBanner.Common.Models.Signatures
{
    [DataContract]
    public class UnifiedSignatureServiceEndpoint
    {
        [DataMember]
        public string UnifiedSignatureServiceAddress { get; set; }
        [DataMember]
        public int UnifiedSignatureServicePort { get; set; }
        [DataMember]
        public int UnifiedSignatureServiceFileTransferPort { get; set; }
    }
}
