/*
 * Marks one stored e-mail signature as published and tells connected clients about it, reporting
 * the outcome as a response object instead of an exception. The method checks the caller's
 * approval and the id, loads the signature with its language and files, requires a language, sets
 * the published flag and date, saves, and then broadcasts a published notification. Any failure
 * along the way is logged and its message returned with Failure status.
 */
#region

using System;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;

#endregion

namespace LordeTro.UnifiedSignature.Service.Models {
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService {
        #region Methods

        /// <summary>
        /// These attributes tag the operation with client types; the client approval itself is
        /// checked in code below.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        public UnifiedSignatureServiceOperationResponse PublishEmailSignature(Guid connectingClientGuid,
            Guid eMailSignatureGuid) {
            try {
                // Every failed check below throws instead of returning, so the single catch at the
                // end turns each one into a Failure response with its message; no exception
                // reaches the WCF caller.
                if (
                    !GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid)) {
                    throw new UnauthorizedAccessException(
                        "The connecting client may not publish signatures.");
                }
                // An empty id is rejected before a database context is created, so it never costs
                // a query.
                if (eMailSignatureGuid == Guid.Empty) {
                    throw new ArgumentException(
                        "The connecting client provided an invalid e-mail signature id.");
                }
                // Publishing needs the Windows service running; this code runs inside it (the
                // service host), so that holds here.
                using (UnifiedEMailSignatureContext db = new UnifiedEMailSignatureContext()) {
                    Logger.Instance.WriteToLogFile(string.Format(
                        "PublishEmailSignature: client {0} publishes signature {1}.",
                        connectingClientGuid, eMailSignatureGuid));
                    // The Include calls load the language and files together with the signature;
                    // FirstOrDefault yields null when no row has this id, which the next check
                    // turns into a failure.
                    EMailSignature eMailSignature = (from c in db.EMailSignatures
                        where c.EMailSignatureItemId == eMailSignatureGuid
                        select c).Include(x => x.EMailSignatureLanguage)
                        .Include(x => x.EMailSignatureFiles)
                        .FirstOrDefault();
                    if (eMailSignature == null) {
                        throw new ArgumentException(
                            "The e-mail signature to publish was not found.");
                    }
                    Logger.Instance.WriteToLogFile(
                        $"PublishEmailSignature: found, ClientId: {connectingClientGuid} Id: {eMailSignature.EMailSignatureItemId}, Version: {eMailSignature.EMailSignatureItemUsn}");
                    // A signature without a language is refused before anything is changed, so
                    // nothing is saved for it.
                    if (eMailSignature.EMailSignatureLanguage == null) {
                        throw new ArgumentException(
                            "The e-mail signature to publish has no language assigned.");
                    }
                    // Setting the published flag and stamping the publish date marks the signature
                    // as published; saving before the broadcast means clients are told only about
                    // a state already stored.
                    eMailSignature.EMailSignatureIsPublished = true;
                    // DateTime.Now stamps local server time, not UTC.
                    eMailSignature.EMailSignatureDatePublished = DateTime.Now;
                    db.SaveChanges();
                    // The broadcast runs before the context is disposed, and after the save; if it
                    // throws, the signature stays published in the database while the caller still
                    // gets a Failure response.
                    BroadcastNotification(false,
                        UnifiedSignatureServiceNotificationType.EmailSignaturePublished, eMailSignature);
                }
                Logger.Instance.WriteToLogFile(string.Format(
                    "PublishEmailSignature: client {0} published signature {1}.",
                    connectingClientGuid, eMailSignatureGuid));
                // A successful publish returns an empty message.
                return new UnifiedSignatureServiceOperationResponse(
                    UnifiedSignatureServiceOperationStatus.Success, "");
            } catch (Exception exception) {
                // The exception is logged first, then only its message goes back to the caller, so
                // the stack trace stays in the log.
                Logger.Instance.WriteException(exception, "PublishEmailSignature: ");
                return new UnifiedSignatureServiceOperationResponse(
                    UnifiedSignatureServiceOperationStatus.Failure,
                    exception.Message);
            }
        }

        #endregion
    }
}
