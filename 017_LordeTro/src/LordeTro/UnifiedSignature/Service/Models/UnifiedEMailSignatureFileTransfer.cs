using System;

namespace LordeTro.UnifiedSignature.Service.Models
{
    /// <summary>
    /// PerSession with ConcurrencyMode.Multiple lets calls in the same session run in parallel.
    /// With UseSynchronizationContext off, calls are not sent to the host's synchronization
    /// context.
    /// </summary>
    [System.ServiceModel.ServiceBehavior(InstanceContextMode = System.ServiceModel.InstanceContextMode.PerSession, ConcurrencyMode = System.ServiceModel.ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    public class UnifiedEMailSignatureFileTransfer : Interfaces.IUnifiedEMailSignatureFileTransfer
    {
        /// <summary>
        /// Static, so one counter is shared by every session of this service in the process. It
        /// counts downloads started and not yet reported done through DownloadCompleted.
        /// </summary>
        static Int32 count;

        public UnifiedEMailSignatureFileTransfer() : base()
        {

        }

        /// <summary>
        /// Each ServiceAccess attribute names one client type allowed to call this operation.
        /// </summary>
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.CommonUser)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.AdminUser)]
        public Common.Models.FileIO.EMailSignatureFileTransferOperationResponse UploadFile(Common.Models.FileIO.EMailSignatureRemoteFileInfo request)
        {
            Common.Models.FileIO.EMailSignatureFileTransferOperationResponse response = new Common.Models.FileIO.EMailSignatureFileTransferOperationResponse();

            // The status starts as failed, so any exit before the success assignment below reports
            // failure.
            response.EMailSignatureFileTransferOperationResponseType = Common.Classes.UnifiedSignatureServiceOperationStatus.OperationFailed.ToString();

            try
            {
                // Integrity is checked before access, so a malformed request fails without the
                // client GUID being looked up.
                if (true != request.HasEMailSignatureRemoteFileInfoIntegrity())
                {
                    throw new Exceptions.UnifiedSignatureServiceException();
                }

                // The operation name passed here is the key the access check uses for this client,
                // so it must match the method name.
                if (!Core.SignatureServiceHelper.CheckServiceClientAccess(request.EMailSignatureRemoteFileInfoClientInformation.ClientGUID, "UploadFile"))
                {
                    throw new Exceptions.UnifiedSignatureServiceUserAccessRightsException();
                }

                // The audit entry is written after access is granted and before the write, so it
                // records attempts that may still fail while writing.
                Classes.UnifiedSignatureServiceHostOperations.Instance.UnifiedSignatureAuditEvent(string.Format("DocumentFullName: {0}, RemoteFileLength: {1}", request.EMailSignatureRemoteFileInfoParameters.DocumentFullName, request.EMailSignatureRemoteFileInfoParameters.RemoteFileLength), LordeTro.Shared.Infrastructure.EventSeverity.Information);

                // The start byte is passed through with the stream, so the write can begin at an
                // offset given by the client.
                Core.SignatureFileManager.Instance.WriteSignatureFile(request.EMailSignatureRemoteFileInfoParameters.EMailSignatureDocumentWorkspaceGUID,
                                                request.EMailSignatureRemoteFileInfoParameters.EMailSignatureDocumentVersionGUID,
                                                request.EMailSignatureRemoteFileInfoParameters.DocumentFullName,
                                                request.EMailSignatureRemoteFileInfoParameters.RequestAdministrativeAlertData,
                                                request.EMailSignatureRemoteFileInfoFileByteStream,
                                                request.EMailSignatureRemoteFileInfoParameters.RemoteFileLength,
                                                request.EMailSignatureRemoteFileInfoStartByte);

                response.EMailSignatureFileTransferOperationResponseType = Common.Classes.UnifiedSignatureServiceOperationStatus.OperationSucceeded.ToString();
                return response;
            }
            catch (Exception ex)
            {
                // On failure the exception message, not a status name, is returned to the client
                // as the response type.
                response.EMailSignatureFileTransferOperationResponseType = ex.Message;

                Classes.UnifiedSignatureServiceHostOperations.Instance.UnifiedSignatureLogging(ex, "UnifiedEMailSignatureFileTransfer.UploadFile");

                return response;
            }
        }

        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MobileAppAdminUser)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.CommonUser)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MicrosoftWordEMailSignature)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.AdminUser)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MobileAppClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MicrosoftOutlookEMailSignature)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.WillowSuperTextEditorEMailSignature)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.EMailSignatureCleanUpClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.ServerSideAttachmentsClient)]
        public Common.Models.FileIO.EMailSignatureRemoteFileInfo DownloadFile(Common.Models.FileIO.EMailSignatureDownloadRequest request)
        {
            Common.Models.FileIO.EMailSignatureRemoteFileInfo response = new Common.Models.FileIO.EMailSignatureRemoteFileInfo();
            
            response.EMailSignatureRemoteFileInfoResponse = new Common.Models.FileIO.EMailSignatureFileTransferOperationResponse();

            response.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseType = Common.Classes.UnifiedSignatureServiceOperationStatus.OperationFailed.ToString();

            // The request flags are copied up front so that failure replies still return the
            // caller's workspace, version and alert data.
            response.EMailSignatureRemoteFileInfoParameters.IsControlledEMailSignatureDocumentClientAccess = request.EMailSignatureDownloadRequestParameters.IsControlledEMailSignatureDocumentClientAccess;
            response.EMailSignatureRemoteFileInfoParameters.CloseAfterFileDownload = request.EMailSignatureDownloadRequestParameters.CloseAfterFileDownload;
            response.EMailSignatureRemoteFileInfoParameters.EMailSignatureDocumentWorkspaceGUID = request.EMailSignatureDownloadRequestParameters.EMailSignatureDocumentWorkspaceGUID;
            response.EMailSignatureRemoteFileInfoParameters.EMailSignatureDocumentVersionGUID = request.EMailSignatureDownloadRequestParameters.EMailSignatureDocumentVersionGUID;
            // The name and length stay empty and zero unless the file opens. They are filled in
            // below only on success.
            response.EMailSignatureRemoteFileInfoParameters.DocumentFullName = "";
            response.EMailSignatureRemoteFileInfoParameters.RemoteFileLength = 0;
            response.EMailSignatureRemoteFileInfoParameters.RequestAdministrativeAlertData = request.EMailSignatureDownloadRequestParameters.RequestAdministrativeAlertData;

            // Every reply, including busy and failure replies, carries a stream, empty unless a
            // file was opened.
            response.EMailSignatureRemoteFileInfoFileByteStream = new System.IO.MemoryStream();

            try
            {   
                // The busy check runs before the integrity and access checks, and the ServerBusy
                // reply returns before count is raised, so a refused call takes no slot. The test
                // is "greater or equal": with a limit of 10 and 10 downloads outstanding, the 11th
                // caller gets ServerBusy.
                if (count >= Properties.Settings.Default.MaxHighPerfomanceTestThreads)
                {
                    response.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseType = Common.Classes.UnifiedSignatureServiceOperationStatus.ServerBusy.ToString();

                    return response;
                }
                
                // The slot is taken before validation, so a call that fails below still counts as
                // outstanding until the client calls DownloadCompleted.
                count += 1;

                if (!request.HasEMailSignatureDownloadRequestIntegrity())
                {
                    throw new Exceptions.UnifiedSignatureServiceException();
                }
                
                if (!Core.SignatureServiceHelper.CheckServiceClientAccess(request.EMailSignatureDownloadRequestClientInformation.ClientGUID, "DownloadFile"))
                {
                    throw new Exceptions.UnifiedSignatureServiceUserAccessRightsException();
                }
                
                // Only the file name part of the requested path goes into the audit text.
                Classes.UnifiedSignatureServiceHostOperations.Instance.UnifiedSignatureAuditEvent(string.Format("RemoteFile: {0}, RemoteDirectory: {1}", System.IO.Path.GetFileName(request.EMailSignatureDownloadRequestParameters.DocumentFullName), request.EMailSignatureDownloadRequestParameters.RemoteFileLength), LordeTro.Shared.Infrastructure.EventSeverity.Information);

                System.IO.Stream FileByteStream = Core.SignatureFileManager.Instance.OpenSignatureFile(request.EMailSignatureDownloadRequestParameters.EMailSignatureDocumentWorkspaceGUID,
                                                                        request.EMailSignatureDownloadRequestParameters.EMailSignatureDocumentVersionGUID,
                                                                        request.EMailSignatureDownloadRequestParameters.DocumentFullName,
                                                                        request.EMailSignatureDownloadRequestParameters.RequestAdministrativeAlertData,
                                                                        request.EMailSignatureDownloadRequestStartByte);

                response.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseType = Common.Classes.UnifiedSignatureServiceOperationStatus.OperationSucceeded.ToString();
                
                response.EMailSignatureRemoteFileInfoParameters.DocumentFullName = request.EMailSignatureDownloadRequestParameters.DocumentFullName;
                // The length comes from the opened stream, not from the length the client sent in
                // the request.
                response.EMailSignatureRemoteFileInfoParameters.RemoteFileLength = FileByteStream.Length;
                response.EMailSignatureRemoteFileInfoParameters.IsControlledEMailSignatureDocumentClientAccess = request.EMailSignatureDownloadRequestParameters.IsControlledEMailSignatureDocumentClientAccess;

                // The opened file stream replaces the empty placeholder only after every step
                // above has succeeded.
                response.EMailSignatureRemoteFileInfoFileByteStream = FileByteStream;

                return response;
            }
            catch (System.IO.FileNotFoundException ex)
            {
                Classes.UnifiedSignatureServiceHostOperations.Instance.UnifiedSignatureLogging(ex, "UnifiedEMailSignatureFileTransfer.DownloadFile");

                response.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseType = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Classes.UnifiedSignatureServiceHostOperations.Instance.UnifiedSignatureLogging(ex, "UnifiedEMailSignatureFileTransfer.DownloadFile");

                response.EMailSignatureRemoteFileInfoResponse.EMailSignatureFileTransferOperationResponseType = ex.Message;

                return response;
            }
        }

        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.WillowSuperTextEditorEMailSignature)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.CommonUser)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MicrosoftOutlookEMailSignature)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MicrosoftWordEMailSignature)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MobileAppClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MobileAppAdminUser)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.ServerSideAttachmentsClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.AdminUser)]
        public long GetServerFileLength(Common.Models.EMailSignature.EMailSignatureFile eMailSignatureFile)
        {
            try
            {
                // An invalid file description is reported as an access-rights failure; the catch
                // below turns it into a zero length.
                if (!Common.Models.EMailSignature.EMailSignatureFiles.ValidEMailSignatureFile(eMailSignatureFile, true))
                {
                    throw new Exceptions.UnifiedSignatureServiceUserAccessRightsException();
                }

                Classes.UnifiedSignatureServiceHostOperations.Instance.UnifiedSignatureAuditEvent(string.Format("{0}: {1}, {2}", "UnifiedEMailSignatureFileTransfer.GetServerFileLength", eMailSignatureFile.DocumentFullName, eMailSignatureFile.IsControlledEMailSignatureDocumentClientAccess), LordeTro.Shared.Infrastructure.EventSeverity.Information);

                return Core.SignatureFileManager.Instance.GetSignatureFileLength(eMailSignatureFile.EMailSignatureDocumentWorkspaceGUID, eMailSignatureFile.EMailSignatureDocumentVersionGUID, eMailSignatureFile.DocumentFullName, eMailSignatureFile.RequestAdministrativeAlertData);
            }
            catch (Exception ex)
            {
                Classes.UnifiedSignatureServiceHostOperations.Instance.UnifiedSignatureLogging(ex, "UnifiedEMailSignatureFileTransfer.GetServerFileLength");
                // Any failure returns 0, so the caller sees the same value as for an empty file.
                return 0;
            }
        }

        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.CommonUser)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MicrosoftOutlookEMailSignature)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MobileAppAdminUser)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MobileAppClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MicrosoftWordEMailSignature)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.AdminUser)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.ServerSideAttachmentsClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.WillowSuperTextEditorEMailSignature)]
        public void DownloadCompleted()
        {
            // This is the only place count is lowered, so each started download needs exactly one
            // matching call here from the client to free its slot.
            count -= 1;
        }

        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MicrosoftWordEMailSignature)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.ServerSideAttachmentsClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.CommonUser)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.WillowSuperTextEditorEMailSignature)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MobileAppAdminUser)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MobileAppClient)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.AdminUser)]
        [Classes.ServiceAccess(Common.Classes.UnifiedSignatureServiceClientType.MicrosoftOutlookEMailSignature)]
        public bool TestState()
        {
            // Always true; clients can call this to see whether the service answers.
            return true;
        }
    }
}
