using System;
using System.Linq;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Common;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Interfaces.Services;
using LordeTro.UnifiedSignature.Common.Managers.EMailSignatures;
using LordeTro.UnifiedSignature.Common.Managers.FileIO;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.FileIO;
using LordeTro.UnifiedSignature.Common.Models.Reports;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Common.Models.ThirdPartyAccounts;
using LordeTro.UnifiedSignature.Common.Service.Client;
using LordeTro.UnifiedSignature.Common.Services.Clients;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    public sealed partial class UnifiedSignatureClientActions
    {

        /// <summary>
        /// Sends an edited signature for the subscribed client. All failures, including validation
        /// failures, are logged and returned as GeneralError with the exception message.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse UpdateEmailSignature(EMailSignature eMailSignature)
        {
            OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0} Unified Signature Service Email Signature Update requested.", (String)"UpdateEmailSignature: "), EventSeverity.Information);
            try
            {
                if (!EMailSignatureValidator.IsValid(eMailSignature))
                {
                    // An invalid signature throws with the default ArgumentException message, so
                    // the returned response carries only that generic text.
                    throw new ArgumentException();
                }

                // Credentials are reloaded from the configuration file before every call. The
                // subscription check below then sees the current values.
                CachedUnifiedSignatureClient.SetClientCredentialsFromConfigurationFileIfPresent("UpdateEmailSignature: ");

                // A client without credentials, or with an empty unique id, has not subscribed.
                // The server call is never made in that case.
                if (
                    (CachedUnifiedSignatureClient.ClientCredentials == null)
                    || (CachedUnifiedSignatureClient.ClientCredentials.UniqueId == Guid.Empty)
                    )
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0}Updating existing email signature with GUID {1}, name {2} and {3} email signature files.", (String)"UpdateEmailSignature: ", eMailSignature.Guid, eMailSignature.Name, eMailSignature.EMailSignatureFiles.Count), EventSeverity.Information);

                return UnifiedSignatureService.GetInstance(CachedUnifiedSignatureClient).UpdateEmailSignature(CachedUnifiedSignatureClient.ClientCredentials.UniqueId, eMailSignature);
            }
            catch (Exception updateEmailSignatureException)
            {
                OSLogger.Log(OSLogger.GetLogFileName(), updateEmailSignatureException, "UpdateEmailSignature: ");
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.GeneralError, updateEmailSignatureException.Message);
            }
        }


        /// <summary>
        /// Deletes a signature by its GUID. An empty GUID is rejected before any credentials are
        /// loaded or any server call is made.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse RemoveEmailSignature(Guid eMailSignatureGuid)
        {
            OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0} Unified Signature Service Email Signature Removal requested.", (String)"RemoveEmailSignature: "), EventSeverity.Information);
            try
            {
                if (eMailSignatureGuid == Guid.Empty)
                {
                    throw new Exception("Email Signature GUID cannot be empty.");
                }

                CachedUnifiedSignatureClient.SetClientCredentialsFromConfigurationFileIfPresent("RemoveEmailSignature: ");

                if (
                    (CachedUnifiedSignatureClient.ClientCredentials == null)
                    || (CachedUnifiedSignatureClient.ClientCredentials.UniqueId == Guid.Empty)
                    )
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0}Removing email signature with GUID {1}.", (String)"RemoveEmailSignature: ", eMailSignatureGuid), EventSeverity.Information);

                return UnifiedSignatureService.GetInstance(CachedUnifiedSignatureClient).RemoveEmailSignature(CachedUnifiedSignatureClient.ClientCredentials.UniqueId, eMailSignatureGuid);
            }
            catch (Exception removeEmailSignatureException)
            {
                OSLogger.Log(OSLogger.GetLogFileName(), removeEmailSignatureException, "RemoveEmailSignature: ");
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.GeneralError, removeEmailSignatureException.Message);
            }
        }


        /// <summary>
        /// Makes a signature live for the client. It uses the same empty-GUID and subscription
        /// checks as removal, and all errors are returned as GeneralError.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse PublishEmailSignature(Guid eMailSignatureGuid)
        {
            OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0} Unified Signature Service Email Signature Publishing requested.", (String)"PublishEmailSignature: "), EventSeverity.Information);
            try
            {
                if (eMailSignatureGuid == Guid.Empty)
                {
                    throw new Exception("Email Signature GUID cannot be empty.");
                }

                CachedUnifiedSignatureClient.SetClientCredentialsFromConfigurationFileIfPresent("PublishEmailSignature: ");

                if (
                    (CachedUnifiedSignatureClient.ClientCredentials == null)
                    || (CachedUnifiedSignatureClient.ClientCredentials.UniqueId == Guid.Empty)
                    )
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0}Publishing email signature with GUID {1}.", (String)"PublishEmailSignature: ", eMailSignatureGuid), EventSeverity.Information);

                return UnifiedSignatureService.GetInstance(CachedUnifiedSignatureClient).PublishEmailSignature(CachedUnifiedSignatureClient.ClientCredentials.UniqueId, eMailSignatureGuid);
            }
            catch (Exception publishEmailSignatureException)
            {
                OSLogger.Log(OSLogger.GetLogFileName(), publishEmailSignatureException, "PublishEmailSignature: ");
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.GeneralError, publishEmailSignatureException.Message);
            }
        }


        /// <summary>
        /// Reverses publishing for a signature. It uses the same validation, logging and error
        /// handling as PublishEmailSignature.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse UnPublishEmailSignature(Guid eMailSignatureGuid)
        {
            OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0} Unified Signature Service Email Signature UnPublishing requested.", (String)"UnPublishEmailSignature: "), EventSeverity.Information);
            try
            {
                if (eMailSignatureGuid == Guid.Empty)
                {
                    throw new Exception("Email Signature GUID cannot be empty.");
                }

                CachedUnifiedSignatureClient.SetClientCredentialsFromConfigurationFileIfPresent("UnPublishEmailSignature: ");

                if (
                    (CachedUnifiedSignatureClient.ClientCredentials == null)
                    || (CachedUnifiedSignatureClient.ClientCredentials.UniqueId == Guid.Empty)
                    )
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0}UnPublishing email signature with GUID {1}.", (String)"UnPublishEmailSignature: ", eMailSignatureGuid), EventSeverity.Information);

                return UnifiedSignatureService.GetInstance(CachedUnifiedSignatureClient).UnPublishEmailSignature(CachedUnifiedSignatureClient.ClientCredentials.UniqueId, eMailSignatureGuid);
            }
            catch (Exception unPublishEmailSignatureException)
            {
                OSLogger.Log(OSLogger.GetLogFileName(), unPublishEmailSignatureException, "UnPublishEmailSignature: ");
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.GeneralError, unPublishEmailSignatureException.Message);
            }
        }



        /// <summary>
        /// Uploads one signature file for the subscribed client. The file is hashed, skipped when
        /// the server already has a match, resumed from a partial transfer when allowed, and
        /// otherwise sent in full. Failures never throw. They come back as the status text of the
        /// response.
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
            // The response starts out as a suspected transfer failure, so any path that returns it
            // without a real upload result reports a failure rather than a success.
            operationResponse.OperationStatus = UnifiedSignatureServiceOperationStatus.ClientSuspectedTransferFailure.ToString();

            OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0} Unified Signature Service Email Signature File Upload requested.", (String)"UploadEmailSignatureFile: "), EventSeverity.Information);
            try
            {
                // The validator is told not to check that the file exists, because a memory stream
                // may stand in for a file on disk.
                if (!EMailSignatureFileValidator.IsValid(eMailSignatureFile, checkIfEMailSignatureFileExists: false))
                {
                    throw new ArgumentException();
                }

                // At least one source is required. A null stream with an empty path cannot be
                // hashed or uploaded.
                if (string.IsNullOrEmpty(eMailSignatureFile.FilePath) && (memoryStream == null))
                {
                    throw new Exception("A valid file path or a full open memory stream must provided.");
                }

                CachedUnifiedSignatureClient.SetClientCredentialsFromConfigurationFileIfPresent("UploadEmailSignatureFile: ");
                // The chunk size is reloaded from configuration on every upload, so a
                // configuration change applies to the next call.
                CachedUnifiedSignatureClient.SetFileTransferChunkSizeFromConfiguration("UploadEmailSignatureFile: ");

                // The subscription check runs after the configuration has been loaded. A client
                // with no credentials never reaches the hash or transfer steps.
                if (
                    (CachedUnifiedSignatureClient.ClientCredentials == null) 
                    || (CachedUnifiedSignatureClient.ClientCredentials.UniqueId == Guid.Empty)
                    )
                {
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");
                }

                OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0}Uploading an email signature file with GUID {1}, Name {2} and Size {3} for Signature ID {4} with Name {5}.", (String)"UploadEmailSignatureFile: ", eMailSignatureFile.Guid, eMailSignatureFile.FullName, eMailSignatureFile.Size, eMailSignatureFile.EMailSignatureGuid, eMailSignatureFile.EMailSignatureName), EventSeverity.Information);

                // The server-side transfer position is read before the stream is built or hashed.
                // It is only used if the resume conditions below are met.
                long updateServerFileEMailSignatureTransferPosition = GetEMailSignatureFileTransferSize(eMailSignatureFile);

                // A caller-supplied stream takes priority over FilePath. The whole file is
                // otherwise read into memory, so the file's full size is held at once.
                if (memoryStream == null)
                {
                    memoryStream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(eMailSignatureFile.FilePath));
                }
                string localFileEMailSignatureHash = LordeTro.Shared.Infrastructure.CryptoAndHash.GetSHA1Hash(memoryStream);
                // The checksum is set on the file object before the server lookup, so the
                // existence check and the remote hash comparison both see the local hash.
                eMailSignatureFile.Checksum = localFileEMailSignatureHash;

                eMailSignatureFileHash = localFileEMailSignatureHash;

                // If the server already holds a matching file, this returns before any transfer.
                // The status is ClientServerFileMatches, not Success, and the out hash is still
                // set.
                if (UnifiedSignatureService.GetInstance(CachedUnifiedSignatureClient).IsEMailSignatureFileOnServer(CachedUnifiedSignatureClient.ClientCredentials.UniqueId, eMailSignatureFile))
                {
                    var cachedfileUploadOperationResponse = new EMailSignatureFileTransferOperationResponse();
                    cachedfileUploadOperationResponse.OperationStatus = UnifiedSignatureServiceOperationStatus.ClientServerFileMatches.ToString();
                    return cachedfileUploadOperationResponse;
                }

                // The stream is rewound to the start before either upload path runs. A fresh
                // upload therefore reads from byte 0 wherever the hash call left the position. The
                // resume path then seeks forward from here.
                long localFileEMailSignaturePosition = memoryStream.Seek(0, System.IO.SeekOrigin.Begin);

                // If the server's hash for this file differs from the local hash, the upload is
                // forced to start from offset 0. Since a full overwrite disables the resume branch
                // below, a resume can only happen when the remote hash equals the local one.
                if (string.CompareOrdinal(GetRemoteEMailSignatureFileHash(eMailSignatureFile), localFileEMailSignatureHash) != 0)
                {
                    overWriteServerFile = true;
                }

                // Resume needs all of these: no overwrite, resume enabled, a server position
                // strictly between 0 and the stream length, and a seekable stream. For example, a
                // position of 4096 on a 10000-byte stream resumes. A position of 0 or 10000
                // restarts from the beginning.
                if (
                    !(overWriteServerFile)
                    && supportResume
                    && (updateServerFileEMailSignatureTransferPosition > 0)
                    && (updateServerFileEMailSignatureTransferPosition < memoryStream.Length)
                    && memoryStream.CanSeek
                    )
                {
                    OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0}Resuming upload for email signature file with GUID {1}, Name {2} and Size {3} for Signature ID {4} with Name {5}.", (String)"UploadEmailSignatureFile: ", eMailSignatureFile.Guid, eMailSignatureFile.FullName, eMailSignatureFile.Size, eMailSignatureFile.EMailSignatureGuid, eMailSignatureFile.EMailSignatureName), EventSeverity.Information);

                    // The stream is moved to the server's position so that the upload sends only
                    // the bytes the server has not yet received.
                    long serverStreamPosition = memoryStream.Seek(updateServerFileEMailSignatureTransferPosition, System.IO.SeekOrigin.Begin);
                    operationResponse.OperationStatus = (
                        UnifiedSignatureFileTransferService.GetInstance(CachedUnifiedSignatureClient).UploadEMailSignatureFile(
                            CachedUnifiedSignatureClient.ClientCredentials,
                            eMailSignatureFile,
                            operationResponse,
                            updateServerFileEMailSignatureTransferPosition,
                            memoryStream
                            )
                        );
                }
                else
                {
                    OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0}Starting upload of email signature file with GUID {1}, Name {2} and Size {3} for Signature ID {4} with Name {5}.", (String)"UploadEmailSignatureFile: ", eMailSignatureFile.Guid, eMailSignatureFile.FullName, eMailSignatureFile.Size, eMailSignatureFile.EMailSignatureGuid, eMailSignatureFile.EMailSignatureName), EventSeverity.Information);
                    operationResponse.OperationStatus = (
                        UnifiedSignatureFileTransferService.GetInstance(CachedUnifiedSignatureClient).UploadEMailSignatureFile(
                            CachedUnifiedSignatureClient.ClientCredentials,
                            eMailSignatureFile,
                            operationResponse,
                            0,
                            memoryStream
                            )
                        );
                }

                // Anything other than Success is treated as a failure. It is logged and rethrown
                // so that the catch block builds the returned response.
                if (operationResponse.OperationStatus != UnifiedSignatureServiceOperationStatus.Success.ToString())
                {
                    OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0}Failed upload of email signature file with GUID {1}, Name {2} and Size {3} for Signature ID {4} with Name {5}.", (String)"UploadEmailSignatureFile: ", eMailSignatureFile.Guid, eMailSignatureFile.FullName, eMailSignatureFile.Size, eMailSignatureFile.EMailSignatureGuid, eMailSignatureFile.EMailSignatureName), EventSeverity.Information);
                    OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0}{1}", (String)"UploadEmailSignatureFile: ", operationResponse.OperationStatus), EventSeverity.Information);
                    throw new Exception(operationResponse.OperationStatus); 
                }
                else
                {
                    // The checksum is set again after a successful upload, so the file object
                    // carries the hash of what was actually sent.
                    eMailSignatureFile.Checksum = localFileEMailSignatureHash;
                }

                OSLogger.Log(OSLogger.GetLogFileName(), string.Format("{0}Completed upload of email signature file with GUID {1}, Name {2} and Size {3} for Signature ID {4} with Name {5}.", (String)"UploadEmailSignatureFile: ", eMailSignatureFile.Guid, eMailSignatureFile.FullName, eMailSignatureFile.Size, eMailSignatureFile.EMailSignatureGuid, eMailSignatureFile.EMailSignatureName), EventSeverity.Information);

                return operationResponse;
            }
            catch (Exception uploadEMailSignatureFileException)
            {
                // The out parameter must be assigned on every exit. On any failure the caller gets
                // an empty hash, so an empty hash means the upload did not succeed or was not
                // confirmed.
                eMailSignatureFileHash = string.Empty;
                // The status string becomes the exception message. For a failed transfer this
                // repeats the status the service returned, because that status was thrown as the
                // message.
                operationResponse.OperationStatus = uploadEMailSignatureFileException.Message;
                OSLogger.Log(OSLogger.GetLogFileName(), uploadEMailSignatureFileException, "UploadEmailSignatureFile: ");
                return operationResponse;
            }
        }



    }
}
