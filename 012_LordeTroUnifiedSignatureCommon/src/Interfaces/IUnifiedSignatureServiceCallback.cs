/*
 * Declares a service contract with one one-way operation that sends a notification kind together
 * with a signature item. Because the operation is one-way, the sender gets no reply and no error
 * from the receiver.
 */
namespace LordeTro.UnifiedSignature.Common.Interfaces
{
    #region IUnifiedSignatureServiceCallback

    using System.ServiceModel;

    using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
    using LordeTro.UnifiedSignature.Common.Classes;
    [ServiceContract()]
    public interface IUnifiedSignatureServiceCallback
    {
        [OperationContract(IsOneWay = true)]
        void NotifyUpdate(UnifiedSignatureServiceNotificationType unifiedSignatureServiceNotificationType, EMailSignatureItem modifiedEmailSignatureItem);
    }
    #endregion IUnifiedSignatureServiceCallback
}
