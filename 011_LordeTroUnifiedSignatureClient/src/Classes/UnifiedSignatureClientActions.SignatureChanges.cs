/*
 * Five client operations forward email signature changes to the Unified Signature Service: update,
 * remove, publish, unpublish, and upload one signature file. Each one logs the request, checks its
 * input, has the UnifiedSignatureClient singleton validate the service connection, and requires a
 * non-empty ClientGuid before calling ServiceClient. Any exception is caught, logged and returned
 * as a response carrying the exception message, so callers must read the returned status. The
 * upload also hashes the content, skips the transfer when the service reports the file exists, and
 * can resume a partial upload from the byte count the server already holds.
 */
using System;
using System.Linq;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Helpers;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.FileIO;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.Signatures.Common.Classes;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    public sealed partial class UnifiedSignatureClientActions
    {

        /// <summary>
        /// The whole signature is checked with EMailSignature.IsValid before any connection work,
        /// so bad input fails without a service round trip. The ArgumentException thrown for it has
        /// only the default message, which becomes the response message.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse UpdateEmailSignature(EMailSignature eMailSignature)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Email Signature Update requested.", (String)"UpdateEmailSignature: "), EventSeverity.Information);
            try
            {
                if (!EMailSignature.IsValid(eMailSignature))
                {
                    throw new ArgumentException();
                }

                // Connection validation runs before the ClientGuid check, and anything it throws
                // is turned into a Failure response by the catch below.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("UpdateEmailSignature: ");

                // ClientGuid must be non-empty, since an empty value means the client never
                // subscribed. Each operation in this class refuses to run in that case.
                if (ClientGuid == Guid.Empty)
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.Instance.WriteToLogFile(string.Format("{0}Updating existing email signature with GUID {1}, name {2} and {3} email signature files.", (String)"UpdateEmailSignature: ", eMailSignature.EMailSignatureItemId, eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureFiles.Count), EventSeverity.Information);

                // The service's response is returned unchanged, so a failure reported by the
                // service comes back in that response's status and does not pass through the
                // catch.
                return ServiceClient.UpdateEmailSignature(ClientGuid, eMailSignature);
            }
            catch (Exception updateEmailSignatureException)
            {
                // Every exception, including the argument and subscription checks above, ends here
                // as a Failure response whose message is the exception text.
                Logger.Instance.WriteException(updateEmailSignatureException, "UpdateEmailSignature: ");
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, updateEmailSignatureException.Message);
            }
        }


        /// <summary>
        /// Only the signature GUID is needed. Guid.Empty is rejected before the connection is
        /// validated, so an empty id never reaches the service.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse RemoveEmailSignature(Guid eMailSignatureGuid)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Email Signature Removal requested.", (String)"RemoveEmailSignature: "), EventSeverity.Information);
            try
            {
                if (eMailSignatureGuid == Guid.Empty)
                {
                    throw new Exception("Email Signature GUID cannot be empty.");
                }

                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("RemoveEmailSignature: ");

                if (ClientGuid == Guid.Empty)
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.Instance.WriteToLogFile(string.Format("{0}Removing email signature with GUID {1}.", (String)"RemoveEmailSignature: ", eMailSignatureGuid), EventSeverity.Information);

                // The service decides what removal means for the signature's files. This method
                // only forwards the two GUIDs.
                return ServiceClient.RemoveEmailSignature(ClientGuid, eMailSignatureGuid);
            }
            catch (Exception removeEmailSignatureException)
            {
                Logger.Instance.WriteException(removeEmailSignatureException, "RemoveEmailSignature: ");
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, removeEmailSignatureException.Message);
            }
        }


        /// <summary>
        /// The guard order is the same as in RemoveEmailSignature: empty GUID, then connection,
        /// then subscription. Only the service call differs.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse PublishEmailSignature(Guid eMailSignatureGuid)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Email Signature Publishing requested.", (String)"PublishEmailSignature: "), EventSeverity.Information);
            try
            {
                if (eMailSignatureGuid == Guid.Empty)
                {
                    throw new Exception("Email Signature GUID cannot be empty.");
                }

                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("PublishEmailSignature: ");

                if (ClientGuid == Guid.Empty)
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.Instance.WriteToLogFile(string.Format("{0}Publishing email signature with GUID {1}.", (String)"PublishEmailSignature: ", eMailSignatureGuid), EventSeverity.Information);

                return ServiceClient.PublishEmailSignature(ClientGuid, eMailSignatureGuid);
            }
            catch (Exception publishEmailSignatureException)
            {
                Logger.Instance.WriteException(publishEmailSignatureException, "PublishEmailSignature: ");
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, publishEmailSignatureException.Message);
            }
        }


        /// <summary>
        /// This mirrors PublishEmailSignature step for step and calls UnPublishEmailSignature on
        /// the service instead.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse UnPublishEmailSignature(Guid eMailSignatureGuid)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Email Signature UnPublishing requested.", (String)"UnPublishEmailSignature: "), EventSeverity.Information);
            try
            {
                if (eMailSignatureGuid == Guid.Empty)
                {
                    throw new Exception("Email Signature GUID cannot be empty.");
                }

                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("UnPublishEmailSignature: ");

                if (ClientGuid == Guid.Empty)
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.Instance.WriteToLogFile(string.Format("{0}UnPublishing email signature with GUID {1}.", (String)"UnPublishEmailSignature: ", eMailSignatureGuid), EventSeverity.Information);

                return ServiceClient.UnPublishEmailSignature(ClientGuid, eMailSignatureGuid);
            }
            catch (Exception unPublishEmailSignatureException)
            {
                Logger.Instance.WriteException(unPublishEmailSignatureException, "UnPublishEmailSignature: ");
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, unPublishEmailSignatureException.Message);
            }
        }



        /// <summary>
        /// When memoryStream is null, the bytes are read from EMailSignatureOriginalFileName. The
        /// out hash is the local MD5 on success or FileExists, and an empty string on any failure.
        /// overWriteServerFile is forced on when the server hash differs, and supportResume allows
        /// continuing a partial upload.
        /// </summary>
        public EMailSignatureFileTransferOperationResponse UploadEmailSignatureFile(
            EMailSignatureFile eMailSignatureFile,
            out string eMailSignatureFileHash,
            System.IO.MemoryStream memoryStream = null,
            bool overWriteServerFile = false,
            bool supportResume = true
            )
        {
            var operationResponse = new EMailSignatureFileTransferOperationResponse();
            operationResponse.EMailSignatureFileTransferOperationResponseResult = UnifiedSignatureServiceOperationStatus.Failure.GetEnumDescription();

            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Email Signature File Upload requested.", (String)"UploadEmailSignatureFile: "), EventSeverity.Information);
            try
            {
                // The file is checked as a new one, which need not be stored anywhere yet, because
                // a memory stream may stand in for a file on disk.
                if (!EMailSignatureFile.IsValid(eMailSignatureFile, true))
                {
                    throw new ArgumentException();
                }

                // A path or a stream is enough. When both are given, the stream is used and the
                // file at the path is never read.
                if (string.IsNullOrEmpty(eMailSignatureFile.EMailSignatureOriginalFileName) && (memoryStream == null))
                {
                    throw new Exception("A valid file path or a full open memory stream must provided.");
                }

                // The upload needs both the main service connection (for the existence and hash
                // queries) and the file transfer connection (for the upload itself).
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("UploadEmailSignatureFile: ");
                // The file transfer channel is checked on every upload and reopened if it faulted,
                // so the transfer below runs on a live channel.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureFileTransferServiceConnection("UploadEmailSignatureFile: ");

                if (ClientGuid == Guid.Empty)
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                Logger.Instance.WriteToLogFile(string.Format("{0}Uploading an email signature file with GUID {1}, Name {2} and Size {3} for Signature ID {4} with Name {5}.", (String)"UploadEmailSignatureFile: ", eMailSignatureFile.EMailSignatureItemId, eMailSignatureFile.EMailSignatureFileName, eMailSignatureFile.EMailSignatureFileLength, eMailSignatureFile.EMailSignatureId, eMailSignatureFile.EMailSignatureName), EventSeverity.Information);

                // The server's current length for this file is fetched first, and it becomes the
                // resume offset when the resume conditions below hold.
                long updateServerFileEMailSignatureTransferPosition = GetServerEmailSignatureFileLength(eMailSignatureFile);

                if (memoryStream == null)
                {
                    // The whole file is loaded into memory, so the hash and the upload work on the
                    // same bytes.
                    memoryStream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(eMailSignatureFile.EMailSignatureOriginalFileName));
                }
                // The hash is stored on eMailSignatureFile before the existence check, so the
                // object sent to the service already carries the local MD5.
                string localFileEMailSignatureHash = General.GetFileMd5Hash(memoryStream);
                eMailSignatureFile.EMailSignatureFileMd5Hash = localFileEMailSignatureHash;

                eMailSignatureFileHash = localFileEMailSignatureHash;

                // If the server already holds a matching file, this returns before any transfer.
                // The status is FileExists, not Success, and the out hash is still
                // set.
                if (ServiceClient.EmailSignatureFileExists(ClientGuid, eMailSignatureFile))
                {
                    var cachedfileUploadOperationResponse = new EMailSignatureFileTransferOperationResponse();
                    cachedfileUploadOperationResponse.EMailSignatureFileTransferOperationResponseResult = UnifiedSignatureServiceOperationStatus.FileExists.GetEnumDescription();
                    return cachedfileUploadOperationResponse;
                }

                // Rewinding is required because hashing may leave the stream at its end. The full
                // upload path relies on this position of 0, and the return value is not used.
                long localFileEMailSignaturePosition = memoryStream.Seek(0, System.IO.SeekOrigin.Begin);

                // The service files the upload under the signature's folder (and its sub folder),
                // the same relative name a download asks for.
                string eMailSignatureFolderName = string.Format("{0}_{1}", eMailSignatureFile.EMailSignatureName, eMailSignatureFile.EMailSignatureLanguageCode);
                // RemoteFileLength is the full stream length even when resuming, so the service
                // sees the final size and not just the remaining bytes.
                var eMailSignatureFileTransferParameters = new EMailSignatureFileTransferParameters
                {
                    DocumentFullName = eMailSignatureFile.EMailSignatureIsSubFolder
                        ? System.IO.Path.Combine(eMailSignatureFolderName, eMailSignatureFolderName, eMailSignatureFile.EMailSignatureFileName)
                        : System.IO.Path.Combine(eMailSignatureFolderName, eMailSignatureFile.EMailSignatureFileName),
                    RemoteFileLength = memoryStream.Length,
                    EMailSignatureDocumentWorkspaceGUID = eMailSignatureFile.EMailSignatureId,
                    EMailSignatureDocumentVersionGUID = eMailSignatureFile.EMailSignatureItemId
                };

                // This is an ordinal string comparison, so any difference forces a full overwrite,
                // including a different case or an empty server hash. Forcing overwrite also rules
                // out resuming.
                if (string.CompareOrdinal(GetServerEmailSignatureFileHash(eMailSignatureFile), localFileEMailSignatureHash) != 0)
                {
                    overWriteServerFile = true;
                }

                // Resume needs no overwrite, resume allowed, a server length strictly between 0
                // and the stream length, and a seekable stream. For example, a server length of
                // 4096 with a local length of 10000 resumes at byte 4096. A server length of 0,
                // 10000 or 12000 sends the whole stream from 0.
                if (
                    !(overWriteServerFile)
                    && supportResume
                    && (updateServerFileEMailSignatureTransferPosition > 0)
                    && (updateServerFileEMailSignatureTransferPosition < memoryStream.Length)
                    && memoryStream.CanSeek
                    )
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}Resuming upload for email signature file with GUID {1}, Name {2} and Size {3} for Signature ID {4} with Name {5}.", (String)"UploadEmailSignatureFile: ", eMailSignatureFile.EMailSignatureItemId, eMailSignatureFile.EMailSignatureFileName, eMailSignatureFile.EMailSignatureFileLength, eMailSignatureFile.EMailSignatureId, eMailSignatureFile.EMailSignatureName), EventSeverity.Information);

                    // Seeking to the server's length leaves only the missing tail to stream. The
                    // start byte sent in the request carries the same offset so the service
                    // appends at that position.
                    long serverStreamPosition = memoryStream.Seek(updateServerFileEMailSignatureTransferPosition, System.IO.SeekOrigin.Begin);
                    operationResponse.EMailSignatureFileTransferOperationResponseResult = (
                        UnifiedSignatureClient.Instance.UnifiedSignatureServiceFileTransferClient.UploadFile(new EMailSignatureRemoteFileInfo
                            {
                                EMailSignatureRemoteFileInfoParameters = eMailSignatureFileTransferParameters,
                                EMailSignatureRemoteFileInfoClientInformation = new EMailSignatureFileTransferClientInformation { ClientGUID = ClientGuid },
                                EMailSignatureRemoteFileInfoStartByte = updateServerFileEMailSignatureTransferPosition,
                                EMailSignatureRemoteFileInfoFileByteStream = memoryStream
                            }
                            ).EMailSignatureFileTransferOperationResponseResult
                        );
                }
                else
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}Starting upload of email signature file with GUID {1}, Name {2} and Size {3} for Signature ID {4} with Name {5}.", (String)"UploadEmailSignatureFile: ", eMailSignatureFile.EMailSignatureItemId, eMailSignatureFile.EMailSignatureFileName, eMailSignatureFile.EMailSignatureFileLength, eMailSignatureFile.EMailSignatureId, eMailSignatureFile.EMailSignatureName), EventSeverity.Information);
                    // This is a full transfer from byte 0, and it depends on the rewind done
                    // before the hash comparison.
                    operationResponse.EMailSignatureFileTransferOperationResponseResult = (
                        UnifiedSignatureClient.Instance.UnifiedSignatureServiceFileTransferClient.UploadFile(new EMailSignatureRemoteFileInfo
                            {
                                EMailSignatureRemoteFileInfoParameters = eMailSignatureFileTransferParameters,
                                EMailSignatureRemoteFileInfoClientInformation = new EMailSignatureFileTransferClientInformation { ClientGUID = ClientGuid },
                                EMailSignatureRemoteFileInfoStartByte = 0,
                                EMailSignatureRemoteFileInfoFileByteStream = memoryStream
                            }
                            ).EMailSignatureFileTransferOperationResponseResult
                        );
                }

                // Success is recognised by matching the enum's description text exactly. Any other
                // result string, such as a service error text, is logged and rethrown so the catch
                // sets the out hash to empty.
                if (operationResponse.EMailSignatureFileTransferOperationResponseResult != UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription())
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}Failed upload of email signature file with GUID {1}, Name {2} and Size {3} for Signature ID {4} with Name {5}.", (String)"UploadEmailSignatureFile: ", eMailSignatureFile.EMailSignatureItemId, eMailSignatureFile.EMailSignatureFileName, eMailSignatureFile.EMailSignatureFileLength, eMailSignatureFile.EMailSignatureId, eMailSignatureFile.EMailSignatureName), EventSeverity.Information);
                    Logger.Instance.WriteToLogFile(string.Format("{0}{1}", (String)"UploadEmailSignatureFile: ", operationResponse.EMailSignatureFileTransferOperationResponseResult), EventSeverity.Information);
                    throw new Exception(operationResponse.EMailSignatureFileTransferOperationResponseResult); 
                }
                else
                {
                    // This stores the same local hash that was already set before the existence
                    // check, leaving the object unchanged.
                    eMailSignatureFile.EMailSignatureFileMd5Hash = localFileEMailSignatureHash;
                }

                Logger.Instance.WriteToLogFile(string.Format("{0}Completed upload of email signature file with GUID {1}, Name {2} and Size {3} for Signature ID {4} with Name {5}.", (String)"UploadEmailSignatureFile: ", eMailSignatureFile.EMailSignatureItemId, eMailSignatureFile.EMailSignatureFileName, eMailSignatureFile.EMailSignatureFileLength, eMailSignatureFile.EMailSignatureId, eMailSignatureFile.EMailSignatureName), EventSeverity.Information);

                // The returned response carries the Success description produced by the file
                // transfer service.
                return operationResponse;
            }
            catch (Exception uploadEMailSignatureFileException)
            {
                // On failure the out hash is empty, and the result field holds the exception
                // message instead of a status description. A caller comparing that field with the
                // Success description therefore sees a mismatch.
                eMailSignatureFileHash = string.Empty;
                operationResponse.EMailSignatureFileTransferOperationResponseResult = uploadEMailSignatureFileException.Message;
                Logger.Instance.WriteException(uploadEMailSignatureFileException, "UploadEmailSignatureFile: ");
                return operationResponse;
            }
        }



    }
}
