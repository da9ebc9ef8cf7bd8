/*
 * Two service operations read service-client records from the database on behalf of an already
 * approved connecting client. Each call first checks approval via GlobalFunctions, then opens its
 * own short-lived UnifiedEMailSignatureContext, queries, and logs the outcome. Failures are not
 * thrown to the caller: every exception is logged and turned into a fallback value, Error for the
 * state query and null for the client list.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        /// <summary>
        /// This operation carries three ServiceAccess client types, one more than the list
        /// operation below, which leaves out the service host.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        public UnifiedSignatureServiceClientState GetUnifiedSignatureServiceClientState(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid)
        {
            try
            {
                // Approval is checked before the target guid is validated or the database is
                // opened, so an unapproved caller causes no query.
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                {
                    throw new UnauthorizedAccessException();
                }
                // Guid.Empty is rejected up front; like every exception here it is caught below,
                // so the caller receives Error rather than the exception.
                if (unifiedSignatureServiceClientGuid == Guid.Empty)
                {
                    throw new ArgumentOutOfRangeException(nameof(unifiedSignatureServiceClientGuid));
                }

                Logger.Instance.WriteToLogFile(string.Format("GetUnifiedSignatureServiceClientState: state of client {0} requested.", unifiedSignatureServiceClientGuid), EventSeverity.Information);

                UnifiedSignatureServiceClient unifiedSignatureServiceClient;
                // The context is disposed when this block ends, so only values already loaded on
                // the found entity are read after it.
                using (var db = new UnifiedEMailSignatureContext())
                {
                    Logger.Instance.WriteToLogFile("Executing database query.", EventSeverity.Debug);

                    // If several rows shared an id, FirstOrDefault would return whichever came
                    // first, because no ordering is applied.
                    unifiedSignatureServiceClient =
                       db.UnifiedSignatureServiceClients
                           .FirstOrDefault(a => a.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid);

                    // A missing row is thrown and turned into Error by the catch, so callers
                    // cannot tell "not found" from a real fault.
                    if (unifiedSignatureServiceClient == null)
                    {
                        throw new Exception("Unified Signature Service Client was not found.");
                    }
                }

                Logger.Instance.WriteToLogFile(string.Format("GetUnifiedSignatureServiceClientState: client {0} ({1}) is {2}.", unifiedSignatureServiceClientGuid, unifiedSignatureServiceClient.UnifiedSignatureServiceClientName, unifiedSignatureServiceClient.UnifiedSignatureServiceClientLastState), EventSeverity.Information);

                // The stored last state is returned as recorded; this method never refreshes or
                // changes it.
                return unifiedSignatureServiceClient.UnifiedSignatureServiceClientLastState;
            }
            catch (Exception ex)
            {
                // Unauthorized callers, an empty guid, a missing row and database errors all end
                // here and produce the same Error result.
                Logger.Instance.WriteException(ex, "UnifiedEMailSignatureService: ");
                return UnifiedSignatureServiceClientState.Error;
            }
        }

        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        public List<UnifiedSignatureServiceClient> GetUnifiedSignatureServiceClients(Guid connectingClientGuid)
        {

            try
            {
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                {
                    throw new UnauthorizedAccessException();
                }

                List<UnifiedSignatureServiceClient> unifiedSignatureServiceClients;
                using (var db = new UnifiedEMailSignatureContext())
                {
                    Logger.Instance.WriteToLogFile("Executing database query.", EventSeverity.Debug);

                    // The three Include calls load the related signatures, installed version and
                    // IP addresses inside the using block. Callers can then read them after the
                    // context is gone.
                    unifiedSignatureServiceClients = db.UnifiedSignatureServiceClients.Include(a => a.UnifiedSignatureServiceClientEmailSignatures)
                           .Include(a => a.UnifiedSignatureServiceClientInstalledVersion).Include(a => a.UnifiedSignatureServiceClientIpAddresses)
                       .ToList();
                }

                // An empty table gives an empty list, not null, which keeps "no clients" apart
                // from the null returned on failure.
                if (unifiedSignatureServiceClients.Count == 0)
                {
                    Logger.Instance.WriteToLogFile("GetUnifiedSignatureServiceClients: no clients found.", EventSeverity.Information);
                    return new List<UnifiedSignatureServiceClient>();
                }

                Logger.Instance.WriteToLogFile(string.Format("GetUnifiedSignatureServiceClients: {0} clients found.", unifiedSignatureServiceClients.Count), EventSeverity.Information);


                return unifiedSignatureServiceClients;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "UnifiedEMailSignatureService: ");
                // Null signals any failure, including an unapproved caller, so callers must check
                // for null before using the list.
                return null;
            }
        }
    }
}
