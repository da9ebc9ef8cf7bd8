#region

using System;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using Core;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Models.Data;

#endregion

namespace LordeTro.UnifiedSignature.Service.Models {
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService {
        #region Methods

        [ServiceAccess(UnifiedSignatureServiceClientType.Administrator)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Manager)]
        public UnifiedSignatureServiceOperationResponse PublishEmailSignature(Guid connectingClientGuid,
            Guid eMailSignatureGuid) {
            try {
                // Every failed check below throws instead of returning, so the single catch at the
                // end turns each one into an OperationFailedWithIssues response with its message;
                // no exception reaches the WCF caller.
                if (
                    !SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid,
                        SecurityPermissions.SecurityClientSecrets)) {
                    throw UnifiedSignatureServiceHelperMethods.GetSecurityError(
                        UnifiedSignatureClientVariables.ConnectingClientPublishSignaturesOperationDeniedMessage);
                }
                // An empty id is rejected before any database work, since it could not match a
                // stored signature.
                if (eMailSignatureGuid == Guid.Empty) {
                    throw UnifiedSignatureServiceHelperMethods.GetValidationFailedError(
                        UnifiedSignatureClientVariables.ConnectingClientProvidedInvalidEMailSignatureId);
                }
                // Publishing proceeds if either the regular or the debug Windows service is
                // running; it fails only when both are stopped, and the error names the regular
                // service.
                if (!UnifiedSignatureServiceHelperMethods.IsWindowsServiceRunning(this,
                    UnifiedSignatureClientVariables.UnifiedSignatureWindowsServiceName) &&
                    !UnifiedSignatureServiceHelperMethods.IsWindowsServiceRunning(this,
                        UnifiedSignatureClientVariables.UnifiedSignatureWindowsServiceDebugName)) {
                    throw UnifiedSignatureServiceHelperMethods.GetServiceNotRunningError(
                        UnifiedSignatureClientVariables.UnifiedSignatureWindowsServiceName);
                }
                using (UnifiedEMailSignatureContext db = new UnifiedEMailSignatureContext()) {
                    LogController.AddLogMessage(UnifiedSignatureServiceHelperMethods.AppendClientName(
                        UnifiedSignatureClientVariables.ConnectingClientPublishEmailSignatureLogMessage,
                        connectingClientGuid, eMailSignatureGuid));
                    // The language and files are loaded eagerly so the null language check below
                    // and the broadcast work on populated navigation properties.
                    EMailSignature eMailSignature = (from c in db.EMailSignatures
                        where c.EMailSignatureItemId == eMailSignatureGuid
                        select c).Include(x => x.EMailSignatureLanguage)
                        .Include(x => x.EMailSignatureFiles)
                        .FirstOrDefault();
                    if (eMailSignature == null) {
                        throw UnifiedSignatureServiceHelperMethods.GetValidationFailedError(
                            UnifiedSignatureClientVariables.ConnectingClientPublishEmailSignatureNotFoundError);
                    }
                    LogController.AddLogMessage(
                        $"{UnifiedSignatureClientVariables.ConnectingClientPublishEmailSignatureCreated}, ClientId: {connectingClientGuid} Id: {eMailSignature.EMailSignatureItemId}, Version: {eMailSignature.CurrentVersion}");
                    // A signature with no language assigned is refused before anything is changed,
                    // so nothing is saved for it.
                    if (eMailSignature.EMailSignatureLanguage == null) {
                        throw UnifiedSignatureServiceHelperMethods.GetValidationFailedError(
                            UnifiedSignatureClientVariables
                                .ConnectingClientPublishEmailSignatureNotLanguageAssignedError);
                    }
                    // Clearing the complete flag and stamping the start time marks the signature
                    // as in progress; saving before the broadcast means clients are told only
                    // about a state already stored.
                    eMailSignature.IsProcessComplete = false;
                    eMailSignature.SignatureProcessStartDate = DateTime.Now;
                    // If saving throws, no notification is sent and the caller receives a failure
                    // response.
                    db.SaveChanges();
                    BroadcastNotification(false,
                        UnifiedSignatureServiceNotificationType.PublishSignature, eMailSignature);
                }
                LogController.AddLogMessage(UnifiedSignatureServiceHelperMethods.AppendClientName(
                    UnifiedSignatureClientVariables.ConnectingClientPublishEmailSignatureSuccessfulLogMessage,
                    connectingClientGuid, eMailSignatureGuid));
                // Success carries an empty message; only failures fill it from the exception.
                return UnifiedSignatureServiceHelperMethods.BuildOperationResponse(
                    UnifiedSignatureServiceOperationStatus.OperationSuccessful, "");
            } catch (Exception exception) {
                LogController.AddLogMessage("", exception,
                    UnifiedSignatureClientVariables.ExceptionWriteOnClientErrorMessage);
                return UnifiedSignatureServiceHelperMethods.BuildOperationResponse(
                    UnifiedSignatureServiceOperationStatus.OperationFailedWithIssues,
                    UnifiedSignatureServiceHelperMethods.BuildWebServiceErrorMessage(exception));
            }
        }

        #endregion
    }
}
