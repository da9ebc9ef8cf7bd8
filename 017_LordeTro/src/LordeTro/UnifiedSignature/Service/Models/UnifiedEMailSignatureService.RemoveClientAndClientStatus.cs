/*
 * Two service operations, one to remove a registered signature service client and one to read its
 * last recorded status. They follow the same path: check that the connecting client is approved,
 * reject an empty target GUID, look the client up in a fresh database context, then act on it.
 * Each call opens and disposes its own context, so the two operations share no state. Every
 * exception is caught and logged, then turned into a Failure response for removal or an Unknown
 * status for the status lookup.
 */
namespace LordeTro.UnifiedSignature.Service.Models {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Data.Entity;

    using LordeTro.Shared.Infrastructure;

    using LordeTro.UnifiedSignature.Common.Classes;
    using LordeTro.UnifiedSignature.Common.Models.Client;
    using LordeTro.UnifiedSignature.Common.Models.Status;

    using LordeTro.UnifiedSignature.Service.Classes;
    using LordeTro.UnifiedSignature.Service.Interfaces;

    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService {

        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        public UnifiedSignatureServiceOperationResponse RemoveUnifiedSignatureServiceClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid) {
            try {
                // The approval check runs before the GUID check, so an unapproved caller passing
                // Guid.Empty gets the unauthorized error rather than the out-of-range one.
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid)) {
                    throw new UnauthorizedAccessException();

                } else {
                    // Rejecting Guid.Empty here avoids opening a context and querying the database
                    // for a key the caller did not supply.
                    if (unifiedSignatureServiceClientGuid.Equals(Guid.Empty)) {
                        throw new ArgumentOutOfRangeException(nameof(unifiedSignatureServiceClientGuid));
                    }

                    //? Logger
                    Logger.Instance.WriteToLogFile(string.Format("RemoveUnifiedSignatureServiceClient: removal of client {0} requested.", unifiedSignatureServiceClientGuid), EventSeverity.Information);

                    using (UnifiedEMailSignatureContext uesc = new UnifiedEMailSignatureContext()) {
                        //? Logger
                        Logger.Instance.WriteToLogFile(string.Format("Looking up client {0}.", unifiedSignatureServiceClientGuid), EventSeverity.Debug);

                        // The two Include calls load the client's IP address rows and installed
                        // version into the context along with the client. That way they are
                        // tracked when the client is removed, and the model's relationship
                        // configuration decides what SaveChanges does with them.
                        UnifiedSignatureServiceClient unifiedSignatureServiceClient = uesc.UnifiedSignatureServiceClients.Where(_uss => _uss.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid).Include(_uss => _uss.UnifiedSignatureServiceClientIpAddresses).Include(_uss => _uss.UnifiedSignatureServiceClientInstalledVersion).FirstOrDefault();
                        // FirstOrDefault returns null when no row matches, and the null becomes an
                        // exception so an unknown client is reported as Failure rather than
                        // Success.
                        if (unifiedSignatureServiceClient == null) {
                            throw new ArgumentOutOfRangeException(nameof(unifiedSignatureServiceClientGuid), "Unified Signature Service Client was not found.");
                        }

                        //? Logger
                        Logger.Instance.WriteToLogFile(string.Format("RemoveUnifiedSignatureServiceClient: client {0} ({1}) found.", unifiedSignatureServiceClientGuid, unifiedSignatureServiceClient.UnifiedSignatureServiceClientName), EventSeverity.Information);

                        // Remove only marks the tracked entity as deleted; the row is deleted by
                        // the SaveChanges call that follows.
                        uesc.UnifiedSignatureServiceClients.Remove(unifiedSignatureServiceClient);

                        // Nothing is written until this call; if it throws, the catch reports
                        // Failure and the client row stays.
                        uesc.SaveChanges();
                    }

                    //? Logger
                    Logger.Instance.WriteToLogFile(string.Format("RemoveUnifiedSignatureServiceClient: client {0} removed.", unifiedSignatureServiceClientGuid), EventSeverity.Information);

                    // Success is returned only after SaveChanges and the removal log entry have
                    // both completed without throwing.
                    return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success);
                }

            } catch (Exception e) {
                // The exception is logged with a fixed prefix before the response is built, so the
                // log keeps the full exception while the caller receives only its message.
                Logger.Instance.WriteException(e, "UnifiedEMailSignatureService: ");

                // Every failure, including a deactivated caller, an empty GUID or an unknown
                // client, is reported as Failure with the exception message, so
                // callers cannot tell the causes apart by status alone.
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, e.Message);
            }
        }

        /// <summary>
        /// Returns the stored status of a client. Any failure, including an unknown client, yields
        /// Unknown, so Unknown does not mean the client exists.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        public UnifiedSignatureServiceClientStatus GetUnifiedSignatureServiceClientStatus(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid) {
            try {
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid)) {
                    throw new UnauthorizedAccessException();

                } else {
                    if (unifiedSignatureServiceClientGuid.Equals(Guid.Empty)) {
                        throw new ArgumentOutOfRangeException(nameof(unifiedSignatureServiceClientGuid));
                    }

                    //? Logger
                    Logger.Instance.WriteToLogFile(string.Format("GetUnifiedSignatureServiceClientStatus: status of client {0} requested.", unifiedSignatureServiceClientGuid), EventSeverity.Information);

                    // The variable is declared outside the using block so the entity can still be
                    // read after the context is disposed. Only its name and last status, both
                    // plain properties, are read afterwards.
                    UnifiedSignatureServiceClient unifiedSignatureServiceClient;
                    using (UnifiedEMailSignatureContext uesc = new UnifiedEMailSignatureContext()) {
                        //? Logger
                        Logger.Instance.WriteToLogFile(string.Format("Looking up client {0}.", unifiedSignatureServiceClientGuid), EventSeverity.Debug);

                        // No Include is used here, unlike the removal query, because only the
                        // client's own columns are needed for the status.
                        unifiedSignatureServiceClient = uesc.UnifiedSignatureServiceClients.FirstOrDefault(_uesc => _uesc.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid);
                        if (unifiedSignatureServiceClient == null) {
                            throw new ArgumentOutOfRangeException(nameof(unifiedSignatureServiceClientGuid), "Unified Signature Service Client was not found.");
                        }
                    }

                    //? Logger
                    Logger.Instance.WriteToLogFile(string.Format("GetUnifiedSignatureServiceClientStatus: client {0} ({1}) has status {2}.", unifiedSignatureServiceClientGuid, unifiedSignatureServiceClient.UnifiedSignatureServiceClientName, unifiedSignatureServiceClient.UnifiedSignatureServiceClientLastStatus), EventSeverity.Information);

                    // For example, if the stored row's last status is Unknown, this returns
                    // Unknown, which looks the same as the result for a missing client or a
                    // rejected caller.
                    return unifiedSignatureServiceClient.UnifiedSignatureServiceClientLastStatus;
                }

            } catch (Exception e) {
                Logger.Instance.WriteException(e, "UnifiedEMailSignatureService: ");

                // The exception text is logged but not returned; the caller sees only Unknown.
                return UnifiedSignatureServiceClientStatus.Unknown;
            }
        }

    }
}
