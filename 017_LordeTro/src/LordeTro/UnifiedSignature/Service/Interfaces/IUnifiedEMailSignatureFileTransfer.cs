/*
 * Declares the WCF contract through which clients upload and download e-mail signature files,
 * query a stored file's length, signal that a download has finished and check the service's state.
 * Each operation is tagged with ServiceAccess attributes naming the client types it is meant for.
 * Only uploading is limited to the management portal and the service tester, while the other
 * operations list a much wider set of clients.
 */
using System.ServiceModel;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.FileIO;
using LordeTro.UnifiedSignature.Service.Classes;

namespace LordeTro.UnifiedSignature.Service.Interfaces
{
    /// <summary>
    /// SessionMode.Allowed lets a binding that supports sessions use one, but does not require a
    /// session, so sessionless bindings can also host this contract.
    /// </summary>
    [ServiceContract(SessionMode = SessionMode.Allowed)]
    public interface IUnifiedEMailSignatureFileTransfer

    {
        /// <summary>
        /// Upload is request/reply, so the caller waits for the response object. It is the only
        /// operation tagged for just two client types, the management portal and the service
        /// tester.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [OperationContract(IsOneWay = false)]
        EMailSignatureFileTransferOperationResponse UploadFile(EMailSignatureRemoteFileInfo request);

        /// <summary>
        /// DownloadFile returns the same EMailSignatureRemoteFileInfo type that UploadFile takes,
        /// so both directions share one message shape. It is the only operation that also lists
        /// UnifiedSignatureOther, nine client types in all. Attribute order has no effect, so the
        /// OperationContract placed among them changes nothing.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureOther)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [OperationContract(IsOneWay = false)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        EMailSignatureRemoteFileInfo DownloadFile(EMailSignatureDownloadRequest request);

        /// <summary>
        /// The length is returned as long, so it can hold sizes beyond the int range.
        /// </summary>
        [OperationContract(IsOneWay = false)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        long GetServerFileLength(EMailSignatureFile eMailSignatureFile);

        /// <summary>
        /// Because this operation is one-way, WCF requires its void return. The client returns once
        /// the message is sent and gets no reply or fault back if the server fails.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        void DownloadCompleted();

        /// <summary>
        /// This operation lists the same eight client types as the two before it; only their order
        /// differs, which is irrelevant.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        [OperationContract(IsOneWay = false)]
        bool TestState();
    }
}
