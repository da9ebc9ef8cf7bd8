using System;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.ServiceModel;

using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.MessageBoardMessage;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;

using LordeTro.Exceptions;
using LordeTro.Shared.Infrastructure;

using LordeTro.Signatures.Common.Classes.GlobalClientAccess;

using Core;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        #region IUnifiedEMailSignatureService Members

        [ServiceAccess(UnifiedSignatureServiceClientType.SR)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook2013AddIn32Bit)]
        /// <summary>
        /// Unpublish o email signature request received for a required email signature
        /// </summary>
        /// <param name="connectingClientGuid">The device from which service method API has been called</param>
        /// <param name="eMailSignatureGuid">The email signature which needs to be unpublished</param>
        /// <returns>The status of the unpublish operation. If the connecting device is not allowed a failure response is returned</returns>
        public UnifiedSignatureServiceOperationResponse UnPublishEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid)
        {
            // Stays empty until the signature guid is checked, so failures from the access or guid
            // checks are logged with an empty description.
            string actionDescription = string.Empty;
            try
            {
                #region Validate the connecting device
                // Access is checked against the SR client type only, whatever other ServiceAccess
                // attributes the method carries.
                if (!SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid, UnifiedSignatureServiceClientType.SR.ToString()))
                {
                    throw new UnauthorizedAccessException(CommonErrors.GetError(ErrorCodes.MessageBoardMessage_DeviceValidationFailed));
                }
                #endregion

                #region Validate the email signature guid
                // Guid.Empty is rejected before any database work, so an empty guid never opens a
                // context.
                if (eMailSignatureGuid.Equals(Guid.Empty))
                {
                    throw new ArgumentNullException(CommonErrors.GetError(ErrorCodes.EMailSignature_NotAllowEmptyDataToBeUnpublished));
                }
                #endregion

                actionDescription = CommonErrors.GetError(ErrorCodes.EMailSignature_UnpublishWebService) + "-" +
                CommonMessages.GetMessage(MessagesCodes.GenericGuid) +
                ":" + eMailSignatureGuid.ToString();

                ServiceLogger.Log(LoggerHelper.GetLoggerActionRequestMessage(actionDescription), EventSeverity.Information);

                // The save runs before the broadcast inside this block. If the broadcast throws,
                // the change is already stored but the caller still gets Failure.
                using (UnifiedEMailSignatureContext unifiedEMailSignatureUnit = new UnifiedEMailSignatureContext())
                {
                    // The language is loaded because its name is logged below. The files are
                    // loaded with the entity that is later passed to the broadcast.
                    var eMailSignature = unifiedEMailSignatureUnit.EMailSignatures
                        .Where(e => e.EMailSignatureItemId == eMailSignatureGuid)
                        .Include(e => e.EMailSignatureLanguage)
                        .Include(e => e.EMailSignatureFiles).FirstOrDefault();

                    // An unknown guid is reported as a Failure response, not a distinct not-found
                    // status.
                    if (eMailSignature == null)
                    {
                        throw new ArgumentNullException(CommonErrors.GetError(ErrorCodes.EMailSignature_NotValidContextReceived));
                    }

                    ServiceLogger.Log(LoggerHelper.GetLoggerActionRequestMessage(actionDescription + "-"
                        + CommonMessages.GetMessage(MessagesCodes.EMailSignature_Name) + ":"
                        + eMailSignature.EMailSignatureLanguage.EMailSignatureName), EventSeverity.Information);

                    // update signature object in db
                    if (eMailSignature.Published == false)
                    {
                        // An already unpublished signature makes the call fail, so repeating it
                        // returns Failure rather than Success.
                        throw new ArgumentNullException(CommonErrors.GetError(ErrorCodes.EMailSignature_OnSignatureAlreadyUnPublished));
                    }
                    eMailSignature.Published = false;
                    // The unpublish date is cleared together with the flag, so an unpublished
                    // signature keeps no scheduled date.
                    eMailSignature.UnPublishDate = null;

                    // this will also call save changes
                    unifiedEMailSignatureUnit.Complete();

                    //Notify clients
                    this.BroadcastNotification(eMailSignature.Published, UnifiedSignatureServiceNotificationType.UnPublishNew, eMailSignature);
                }

                // The response message is logged only after the save and the broadcast have both
                // finished.
                ServiceLogger.Log(LoggerHelper.GetLoggerActionResponseMessage(actionDescription), EventSeverity.Information);

                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, string.Empty);
            }
            catch (Exception exception)
            {
                // Every exception, including the validation ones above, becomes a Failure response
                // carrying its message, so no fault reaches the WCF client.
                ServiceLogger.LogException(exception, actionDescription);
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, exception.Message);
            }
        }

        /// <summary>
        /// Despite its name, this returns the stored file path built from the blob type, blob id,
        /// file name and value. Any failure yields an empty string.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.SR)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook2013AddIn32Bit)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook2013AddIn64Bit)]
        [ServiceAccess(UnifiedSignatureServiceClientType.OWA)]
        [ServiceAccess(UnifiedSignatureServiceClientType.StandAloneTestingApp)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook2010AddIn32Bit)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook2010AddIn64Bit)]
        [ServiceAccess(UnifiedSignatureServiceClientType.WebPortal)]
        public string GetServerFileHash(EMailSignatureFile eMailSignatureFile)
        {
            string actionDescription = string.Empty;
            try
            {
                // A null file is turned into an empty-string result by the catch below, not an
                // exception for the caller.
                if (null == eMailSignatureFile)
                {
                    throw new ArgumentNullException(CommonErrors.GetError(ErrorCodes.EMailSignature_NotAllowEmptyFileToCreateHash));
                }

                actionDescription = CommonErrors.GetError(ErrorCodes.EMailSignature_GetFileHashWebService) + "-"
                + CommonMessages.GetMessage(MessagesCodes.GenericFileName) + ":" + eMailSignatureFile.FileName;

                ServiceLogger.Log(LoggerHelper.GetLoggerActionRequestMessage(actionDescription), EventSeverity.Information);

                // Return the file path
                return SignatureFileManager.Instance.GetSignatureFilePath(eMailSignatureFile.EMailSignatureFileBlobType, eMailSignatureFile.EMailSignatureFileBlobId, eMailSignatureFile.FileName, eMailSignatureFile.Value);
            }
            catch (Exception exception)
            {
                ServiceLogger.LogException(exception, actionDescription);
                // Callers must treat an empty string as failure, because the error itself is only
                // logged.
                return string.Empty;
            }
        }

        #endregion
    }
}
