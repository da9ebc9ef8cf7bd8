using System.ServiceModel;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.FileIO;
using LordeTro.UnifiedSignature.Service.Classes;

namespace LordeTro.UnifiedSignature.Service.Interfaces
{
    /// <summary>
    /// Allowed lets the contract run over bindings with or without sessions, so no operation may
    /// rely on state kept across calls.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IUnifiedEMailSignatureFileTransfer

    {
        /// <summary>
        /// Only Administration and General clients may upload. Outlook and Winword clients can only
        /// download.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.Administration)]
        [ServiceAccess(UnifiedSignatureServiceClientType.General)]
        [OperationContract(IsOneWay = false)]
        EMailSignatureFileTransferOperationResponse UploadFile(EMailSignatureRemoteFileInfo request);

        /// <summary>
        /// Outlook_Other is listed only here, so those clients may download a file but may not ask
        /// for its size, report completion or check the service state. Attribute order carries no
        /// meaning.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.Administration)]
        [ServiceAccess(UnifiedSignatureServiceClientType.General)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_Other)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_2007)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_Latest)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Service)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_2010)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Winword_2010)]
        [OperationContract(IsOneWay = false)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Winword_2007)]
        EMailSignatureRemoteFileInfo DownloadFile(EMailSignatureDownloadRequest request);

        /// <summary>
        /// Clients can compare this size with what they received to check a download.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Administration)]
        [ServiceAccess(UnifiedSignatureServiceClientType.General)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_2007)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_Latest)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Service)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_2010)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Winword_2010)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Winword_2007)]
        long GetServerFileLength(EMailSignatureFile eMailSignatureFile);

        /// <summary>
        /// Being one-way, the caller gets no reply and sees no fault from the server, so it cannot
        /// tell whether the completion report was processed.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Administration)]
        [ServiceAccess(UnifiedSignatureServiceClientType.General)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_2007)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_Latest)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Service)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_2010)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Winword_2010)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Winword_2007)]
        void DownloadCompleted();

        /// <summary>
        /// A false return and a failed call are separate outcomes for the caller.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.Administration)]
        [ServiceAccess(UnifiedSignatureServiceClientType.General)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_2007)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_Latest)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook_2010)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Service)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Winword_2010)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Winword_2007)]
        [OperationContract(IsOneWay = false)]
        bool TestState();
    }
}
