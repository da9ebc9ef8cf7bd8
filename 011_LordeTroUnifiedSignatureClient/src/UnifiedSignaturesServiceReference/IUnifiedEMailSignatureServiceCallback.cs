using System.CodeDom.Compiler;
using System.ServiceModel;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

namespace LordeTro.UnifiedSignature.Client.UnifiedSignaturesServiceReference
{
    [GeneratedCode("System.ServiceModel", "4.0.0.0")]
    interface IUnifiedEMailSignatureServiceCallback
    {
        /// <summary>
        /// Notifies the client of an update
        /// </summary>
        /// <param name="unifiedSignatureServiceNotificationType">Type of update to notify</param>
        [OperationContract(IsOneWay = true)]
        [ServiceKnownType(typeof(EMailSignature))]
        [ServiceKnownType(typeof(EMailSignatureFile))]
        [ServiceKnownType(typeof(EMailSignatureGroup))]
        void NotifyUpdate(UnifiedSignatureServiceNotificationType unifiedSignatureServiceNotificationType, EMailSignatureItem modifiedEmailSignatureItem);
    }
}
