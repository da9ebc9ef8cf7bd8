/*
 * Moves e-mail signature files between clients and the signature store through a per-session
 * service. UploadFile and DownloadFile check the request's integrity and the client's approval.
 * They then use SplitDocumentFullName to turn the relative document name into signature name,
 * language code, file name and sub-folder flag, and pass these to UnifiedEMailSignatureFileStore.
 * Errors raised inside the try blocks are logged and reported as the exception message in the
 * response, or as 0 from GetServerFileLength. A static counter shared by all sessions caps
 * concurrent downloads: DownloadFile takes a slot before any other work, and the client gives it
 * back by calling DownloadCompleted.
 */
using System;
using LordeTro.Signatures.Common.Classes;

namespace LordeTro.UnifiedSignature.Service.Models
{
    /// <summary>
    /// PerSession gives each client session its own instance, so instance fields would not be
    /// shared. ConcurrencyMode.Multiple lets calls run on several threads at once, which is why the
    /// static count below needs its lock. UseSynchronizationContext set to false keeps calls off
    /// the host's synchronization context.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.PerSession, ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class UnifiedEMailSignatureFileTransfer : Interfaces.IUnifiedEMailSignatureFileTransfer
    {
        /// <summary>
        /// Number of DownloadFile calls admitted and not yet released by DownloadCompleted. It is
        /// static, so one value spans every session instance.
        /// </summary>
        static Int32 count;

        /// <summary>
        /// Guards count, so that the busy check and the change of count are one step for every session.
        /// </summary>
        static readonly object countLock = new object();

        public UnifiedEMailSignatureFileTransfer() : base()
        {

        }

        /// <summary>
        /// UploadFile lists only two client types here, while the read operations below list more.
        /// </summary>
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        public Common.Models.FileIO.EMailSignatureFileTransferOperationResponse UploadFile(Common.Models.FileIO.EMailSignatureRemoteFileInfo request)
        {
            Common.Models.FileIO.EMailSignatureFileTransferOperationResponse response = new Common.Models.FileIO.EMailSignatureFileTransferOperationResponse();

            // Every exit path below overwrites this default, either with Success or with an
            // exception message.
            response.EMailSignatureFileTransferOperationResponseResult = Common.Classes.UnifiedSignatureServiceOperationStatus.Failure.GetEnumDescription();

            try
            {
                // Comparing against true is the same as a plain negation; an incomplete request is
                // rejected before any approval lookup or logging.
                if (true != request.HasEMailSignatureRemoteFileInfoIntegrity())
                {
                    throw new Common.Classes.InvalidEMailSignatureRemoteFileInfoException();
                }

                // Approval is asked for this client GUID together with the operation name as a
                // literal string, so renaming the method does not change the name sent.
                if (!Classes.GlobalFunctions.IsUnifiedSignatureServiceClientApproved(request.EMailSignatureRemoteFileInfoClientInformation.ClientGUID, "UploadFile"))
                {
                    throw new UnauthorizedAccessException();
                }

                LordeTro.Shared.Infrastructure.Logger.Instance.WriteToLogFile(string.Format("DocumentFullName: {0}, RemoteFileLength: {1}", request.EMailSignatureRemoteFileInfoParameters.DocumentFullName, request.EMailSignatureRemoteFileInfoParameters.RemoteFileLength), LordeTro.Shared.Infrastructure.EventSeverity.Information);

                string eMailSignatureName, eMailSignatureLanguageCode, eMailSignatureFileName;
                bool isSubFolder;
                // A name that is not in the "{name}_{language}/file" shape throws
                // InvalidEMailSignatureRemoteFileInfoException here, which the catch below
                // reports, so nothing reaches the store.
                SplitDocumentFullName(request.EMailSignatureRemoteFileInfoParameters.DocumentFullName, out eMailSignatureName, out eMailSignatureLanguageCode, out eMailSignatureFileName, out isSubFolder);

                // The incoming stream, the declared total length and the start byte are passed
                // through unchanged; how a start byte other than zero is applied is up to the
                // store.
                UnifiedEMailSignatureFileStore.Instance.SaveEmailSignatureFile(eMailSignatureName,
                                                eMailSignatureLanguageCode,
                                                eMailSignatureFileName,
                                                isSubFolder,
                                                request.EMailSignatureRemoteFileInfoFileByteStream,
                                                request.EMailSignatureRemoteFileInfoParameters.RemoteFileLength,
                                                request.EMailSignatureRemoteFileInfoStartByte);

                response.EMailSignatureFileTransferOperationResponseResult = Common.Classes.UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription();
                return response;
            }
            catch (Exception ex)
            {
                // The client sees the exception text rather than the Failure description, for
                // example the message of the UnauthorizedAccessException thrown above.
                response.EMailSignatureFileTransferOperationResponseResult = ex.Message;

                LordeTro.Shared.Infrastructure.Logger.Instance.WriteException(ex, "UnifiedEMailSignatureFileTransfer.UploadFile: ");

                return response;
            }
        }

        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureOther)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        public Common.Models.FileIO.EMailSignatureRemoteFileInfo DownloadFile(Common.Models.FileIO.EMailSignatureDownloadRequest request)
        {
            // The response is filled in completely before any check, so overloaded and failing
            // replies still carry parameters, an empty name, a length of 0 and a non-null stream.
            Common.Models.FileIO.EMailSignatureRemoteFileInfo response = new Common.Models.FileIO.EMailSignatureRemoteFileInfo();
            
            response.EMailSignatureRemoteFileInfoResponse = new Common.Models.FileIO.EMailSignatureFileTransferOperationResponse();

            response.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseResult = Common.Classes.UnifiedSignatureServiceOperationStatus.Failure.GetEnumDescription();

            response.EMailSignatureRemoteFileInfoParameters = new Common.Models.FileIO.EMailSignatureFileTransferParameters();

            response.EMailSignatureRemoteFileInfoParameters.IsControlledEMailSignatureDocumentClientAccess = request.EMailSignatureDownloadRequestParameters.IsControlledEMailSignatureDocumentClientAccess;
            response.EMailSignatureRemoteFileInfoParameters.CloseAfterFileDownload = request.EMailSignatureDownloadRequestParameters.CloseAfterFileDownload;
            response.EMailSignatureRemoteFileInfoParameters.EMailSignatureDocumentWorkspaceGUID = request.EMailSignatureDownloadRequestParameters.EMailSignatureDocumentWorkspaceGUID;
            response.EMailSignatureRemoteFileInfoParameters.EMailSignatureDocumentVersionGUID = request.EMailSignatureDownloadRequestParameters.EMailSignatureDocumentVersionGUID;
            response.EMailSignatureRemoteFileInfoParameters.DocumentFullName = "";
            response.EMailSignatureRemoteFileInfoParameters.RemoteFileLength = 0;
            response.EMailSignatureRemoteFileInfoParameters.RequestAdministrativeAlertData = request.EMailSignatureDownloadRequestParameters.RequestAdministrativeAlertData;

            // An empty MemoryStream stands in until a file is read, so every reply carries a
            // non-null body stream.
            response.EMailSignatureRemoteFileInfoFileByteStream = new System.IO.MemoryStream();

            try
            {   
                // The limit check and the increment happen under one lock, so two sessions cannot
                // both pass the check for the last free slot. With a limit of 4 and a count of 4,
                // the call returns ServiceOverloaded and the count stays at 4.
                lock (countLock)
                {
                    if (count >= Properties.Settings.Default.MaxHighPerfomanceTestThreads)
                    {
                        response.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseResult = Common.Classes.UnifiedSignatureServiceOperationStatus.ServiceOverloaded.GetEnumDescription();

                        // Returning here leaves count unchanged, so an overloaded caller holds no
                        // slot.
                        return response;
                    }

                    // The slot is taken before validation, and only DownloadCompleted lowers the
                    // count again. A call that fails any later step still keeps its slot until the
                    // client calls DownloadCompleted.
                    count += 1;
                }

                if (!request.HasEMailSignatureDownloadRequestIntegrity())
                {
                    throw new Common.Classes.InvalidEMailSignatureDownloadRequestException();
                }
                
                if (!Classes.GlobalFunctions.IsUnifiedSignatureServiceClientApproved(request.EMailSignatureDownloadRequestClientInformation.ClientGUID, "DownloadFile"))
                {
                    throw new UnauthorizedAccessException();
                }
                
                // Only the last segment of the path is logged, via Path.GetFileName; the second
                // value written is the request's RemoteFileLength.
                LordeTro.Shared.Infrastructure.Logger.Instance.WriteToLogFile(string.Format("RemoteFile: {0}, RemoteDirectory: {1}", System.IO.Path.GetFileName(request.EMailSignatureDownloadRequestParameters.DocumentFullName), request.EMailSignatureDownloadRequestParameters.RemoteFileLength), LordeTro.Shared.Infrastructure.EventSeverity.Information);

                string eMailSignatureName, eMailSignatureLanguageCode, eMailSignatureFileName;
                bool isSubFolder;
                SplitDocumentFullName(request.EMailSignatureDownloadRequestParameters.DocumentFullName, out eMailSignatureName, out eMailSignatureLanguageCode, out eMailSignatureFileName, out isSubFolder);

                // The requested start byte goes to the store, and whatever stream it returns
                // becomes the response body.
                System.IO.Stream FileByteStream = UnifiedEMailSignatureFileStore.Instance.ReadEmailSignatureFile(eMailSignatureName,
                                                                        eMailSignatureLanguageCode,
                                                                        eMailSignatureFileName,
                                                                        isSubFolder,
                                                                        request.EMailSignatureDownloadRequestStartByte);

                response.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseResult = Common.Classes.UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription();
                
                response.EMailSignatureRemoteFileInfoParameters.DocumentFullName = request.EMailSignatureDownloadRequestParameters.DocumentFullName;
                // The reported length is taken from the returned stream, not from the request. A
                // stream that cannot report Length throws here, and the general catch below
                // reports that error.
                response.EMailSignatureRemoteFileInfoParameters.RemoteFileLength = FileByteStream.Length;
                response.EMailSignatureRemoteFileInfoParameters.IsControlledEMailSignatureDocumentClientAccess = request.EMailSignatureDownloadRequestParameters.IsControlledEMailSignatureDocumentClientAccess;

                response.EMailSignatureRemoteFileInfoFileByteStream = FileByteStream;

                return response;
            }
            catch (System.IO.FileNotFoundException ex)
            {
                LordeTro.Shared.Infrastructure.Logger.Instance.WriteException(ex, "UnifiedEMailSignatureFileTransfer.DownloadFile: ");

                response.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseResult = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                LordeTro.Shared.Infrastructure.Logger.Instance.WriteException(ex, "UnifiedEMailSignatureFileTransfer.DownloadFile: ");

                response.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseResult = ex.Message;

                return response;
            }
        }

        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        public long GetServerFileLength(Common.Models.EMailSignature.EMailSignatureFile eMailSignatureFile)
        {
            try
            {
                // A file description that fails validation is turned into an
                // UnauthorizedAccessException, which the catch below converts to 0.
                if (!Common.Models.EMailSignature.EMailSignatureFile.IsValid(eMailSignatureFile, true))
                {
                    throw new UnauthorizedAccessException();
                }

                LordeTro.Shared.Infrastructure.Logger.Instance.WriteToLogFile(string.Format("{0}: {1}, {2}", "UnifiedEMailSignatureFileTransfer.GetServerFileLength", eMailSignatureFile.EMailSignatureFileName, eMailSignatureFile.EMailSignatureName), LordeTro.Shared.Infrastructure.EventSeverity.Information);

                return UnifiedEMailSignatureFileStore.Instance.GetEmailSignatureFileLength(eMailSignatureFile.EMailSignatureName, eMailSignatureFile.EMailSignatureLanguageCode, eMailSignatureFile.EMailSignatureFileName, eMailSignatureFile.EMailSignatureIsSubFolder);
            }
            catch (Exception ex)
            {
                LordeTro.Shared.Infrastructure.Logger.Instance.WriteException(ex, "UnifiedEMailSignatureFileTransfer.GetServerFileLength: ");
                // A return of 0 can mean a rejected request or a failed lookup as well as a
                // zero-length file, so callers cannot tell these apart from the value alone.
                return 0;
            }
        }

        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        public void DownloadCompleted()
        {
            // Lowers the shared count by one under the same lock as the check in DownloadFile. It
            // does not check that the caller actually holds a slot, so each admitted download
            // should be matched by exactly one call.
            lock (countLock)
                count -= 1;
        }

        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        public bool TestState()
        {
            // Always returns true without touching the store or the counter, so a reply only shows
            // that the service answered.
            return true;
        }

        /// <summary>
        /// A transferred file is named relative to the signature store: "{name}_{language}/file",
        /// or "{name}_{language}/{name}_{language}/file" for the signature's sub folder. The
        /// language code is what follows the folder name's last underscore.
        /// </summary>
        private static void SplitDocumentFullName(string documentFullName, out string eMailSignatureName, out string eMailSignatureLanguageCode, out string eMailSignatureFileName, out bool isSubFolder)
        {
            // Both slash kinds separate parts, and empty entries are dropped, so
            // "/Sales_en//logo.png" yields the same two parts as "Sales_en/logo.png".
            var parts = documentFullName.Split(new[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
            // With fewer than two parts the folder is empty, so LastIndexOf gives -1 and the check
            // below rejects the name.
            var folder = parts.Length > 1 ? parts[0] : string.Empty;
            var separator = folder.LastIndexOf('_');
            // The check rejects names with one part or more than three parts. It also rejects
            // folders with no underscore (-1) or with the underscore first (0), and three-part
            // names whose middle folder differs from the first. For example,
            // "Sales_en/Other_en/a.htm" fails.
            if (parts.Length < 2 || parts.Length > 3 || separator < 1 || (parts.Length == 3 && parts[1] != folder))
            {
                throw new Common.Classes.InvalidEMailSignatureRemoteFileInfoException();
            }
            // For "Sales_de_en/logo.png" the last underscore is at index 8, so the name is
            // "Sales_de" and the language is "en". A trailing underscore, as in "Sales_/x", passes
            // and gives an empty language code.
            eMailSignatureName = folder.Substring(0, separator);
            eMailSignatureLanguageCode = folder.Substring(separator + 1);
            eMailSignatureFileName = parts[parts.Length - 1];
            // "Sales_en/Sales_en/a.htm" gives three parts, so the file "a.htm" is flagged as being
            // in the sub folder; "Sales_en/a.htm" gives false.
            isSubFolder = parts.Length == 3;
        }
    }
}
