using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace LordeTro.UnifiedSignature.Common.Models.Status
{
    /// <summary>
    /// A status report of a client operation as the service stores it: the client, the client's
    /// status and state, the operation's status and its result text.
    /// </summary>
    [DataContract]
    public class UnifiedSignatureServiceOperationStatusMessage
    {
        [Key]
        [DataMember]
        public int UnifiedSignatureServiceOperationStatusMessageId { get; set; }

        [DataMember]
        public Guid? UnifiedSignatureServiceOperationStatusMessageClientId { get; set; }

        [MaxLength(64), DataMember]
        public string UnifiedSignatureServiceOperationStatusMessageOperationStatus { get; set; }

        [MaxLength(64), DataMember]
        public string UnifiedSignatureServiceOperationStatusMessageClientState { get; set; }

        [MaxLength(4000), DataMember]
        public string UnifiedSignatureServiceOperationStatusMessageOperationResult { get; set; }

        [MaxLength(64), DataMember]
        public string UnifiedSignatureServiceOperationStatusMessageStatus { get; set; }
    }
}
