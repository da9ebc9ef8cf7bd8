using System.Runtime.Serialization;
using LordeTro.UnifiedSignature.Common.Classes;

namespace LordeTro.UnifiedSignature.Common.Models.Status
{
    /// <summary>
    /// The outcome of a service or client operation: its status and a text (an error message, or
    /// a result the caller shows).
    /// </summary>
    [DataContract]
    public class UnifiedSignatureServiceOperationResponse
    {
        public UnifiedSignatureServiceOperationResponse()
        {
        }

        public UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus operationStatus, string operationResult = "")
        {
            UnifiedSignatureServiceOperationResponseOperationStatus = operationStatus;
            UnifiedSignatureServiceOperationResponseOperationResult = operationResult;
        }

        public static UnifiedSignatureServiceOperationResponse Create(UnifiedSignatureServiceOperationStatus operationStatus, string operationResult = "")
        {
            return new UnifiedSignatureServiceOperationResponse(operationStatus, operationResult);
        }

        [DataMember]
        public UnifiedSignatureServiceOperationStatus UnifiedSignatureServiceOperationResponseOperationStatus { get; set; }

        [DataMember]
        public string UnifiedSignatureServiceOperationResponseOperationResult { get; set; }

        public override string ToString()
        {
            return string.Format("{0}: {1}", UnifiedSignatureServiceOperationResponseOperationStatus, UnifiedSignatureServiceOperationResponseOperationResult);
        }
    }
}
