/*
 * Records the state a connecting client reports and merges the e-mail signatures it sends into the
 * database. The client row is loaded with its IP addresses, signatures and installed version. Its
 * last state and last-synched time are then set and a success status message is written. With no
 * signatures the changes are saved at once. Otherwise each incoming signature is matched by client
 * id and item id: a new one is inserted, and a found one gets the new name and language, before a
 * single SaveChanges commits everything. Failures are logged rather than thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using EventSeverity = LordeTro.Shared.Infrastructure.EventSeverity;
using Logger = LordeTro.Shared.Infrastructure.Logger;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        #region / Installer Loader Client Methods /

        /// <summary>
        /// Eight ServiceAccess attributes name the client types listed for this method. The
        /// signature list is optional: null or empty leaves only the state and the last-synched
        /// time to save. The caller's own signature objects are changed in place, since each is
        /// stamped with the connecting client guid. Unmatched ones are added to the context as they
        /// are, with their language replaced by the database row whose code matches the incoming
        /// language code, or by null when no row matches.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        public void SendUnifiedSignatureServiceClientState(Guid connectingClientGuid, UnifiedSignatureServiceClientState unifiedSignatureServiceClientState, List<UnifiedSignatureServiceClientEMailSignature> unifiedSignatureServiceClientEMailSignatures = null)
        {
            // Everything, the empty-guid check included, sits inside this try. So an empty guid,
            // or a guid with no client row, only reaches the log through the catch below, and the
            // call returns normally without anything being saved.
            try
            {
                // Check if the issuing client guid is an empty guid.
                if (connectingClientGuid == new Guid()) throw new ArgumentException("The issuing client has an empty GUID.");

                // Log task is starting.
                Logger.Instance.WriteToLogFile(String.Concat("SendUnifiedSignatureServiceClientState started", ": ", connectingClientGuid), EventSeverity.Information);

                // Create a new database context.
                var context = new UnifiedEMailSignatureContext();
                // Nothing reaches the database until one of the two SaveChanges calls. An
                // exception anywhere before them, such as a database error inside the loop,
                // therefore discards the state update along with any signature changes. Each match
                // is looked up in the database, not among entries already added in this call, so
                // two new incoming entries with the same item id are both added. A found signature
                // is attached and marked Modified, so all its columns are written, and then given
                // the incoming name and language.
                try
                {
                    // Log task status.
                    Logger.Instance.WriteToLogFile(String.Concat("Getting the existing client", ": ", connectingClientGuid), EventSeverity.Information);

                    // Select the existing version.
                    var existingUnifiedSignatureServiceClient =
                        context.
                        UnifiedSignatureServiceClients.
                        Where(m => m.UnifiedSignatureServiceClientId == connectingClientGuid).
                        Include(m => m.UnifiedSignatureServiceClientIpAddresses).
                        Include(m => m.UnifiedSignatureServiceClientEmailSignatures).
                        Include(m => m.UnifiedSignatureServiceClientInstalledVersion).
                        FirstOrDefault();

                    // Check if the client exists.
                    if (existingUnifiedSignatureServiceClient == null) throw new ArgumentException("Unable to get the client.");

                    // Log task status.
                    Logger.Instance.WriteToLogFile(String.Format("State updated{0}{1} ({2}), status {3}, state {4}.", ": ", connectingClientGuid, existingUnifiedSignatureServiceClient.UnifiedSignatureServiceClientName, existingUnifiedSignatureServiceClient.UnifiedSignatureServiceClientLastStatus, unifiedSignatureServiceClientState), EventSeverity.Information);

                    // Update the client state
                    existingUnifiedSignatureServiceClient.UnifiedSignatureServiceClientLastState = unifiedSignatureServiceClientState;

                    // Update the last check in date time.
                    existingUnifiedSignatureServiceClient.UnifiedSignatureServiceClientLastSynched = DateTime.Now;

                    // Write the client status.
                    GlobalFunctions.LogStatusMessage(connectingClientGuid, existingUnifiedSignatureServiceClient.UnifiedSignatureServiceClientLastStatus, unifiedSignatureServiceClientState, "", UnifiedSignatureServiceOperationStatus.Success);

                    // Check if the client has e-mail signatures.
                    if (unifiedSignatureServiceClientEMailSignatures == null || unifiedSignatureServiceClientEMailSignatures.Count == 0)
                    {
                        // Detect changes.
                        context.ChangeTracker.DetectChanges();

                        // Save changes.
                        context.SaveChanges();

                        // Leave the method.
                        return;
                    }

                    // Assign the client id to all e-mail signatures.
                    unifiedSignatureServiceClientEMailSignatures.ForEach(m => m.UnifiedSignatureServiceClientEMailSignatureClientId = connectingClientGuid);

                    // Process the client e-mail signatures.
                    foreach (var unifiedSignatureServiceClientEMailSignature in unifiedSignatureServiceClientEMailSignatures)
                    {
                        // Get the existing e-mail signature.
                        var existingUnifiedSignatureServiceClientEMailSignature =
                            context.
                            UnifiedSignatureServiceClientEMailSignatures.
                            FirstOrDefault(m => m.UnifiedSignatureServiceClientEMailSignatureClientId == unifiedSignatureServiceClientEMailSignature.UnifiedSignatureServiceClientEMailSignatureClientId && m.UnifiedSignatureServiceClientEMailSignatureItemId == unifiedSignatureServiceClientEMailSignature.UnifiedSignatureServiceClientEMailSignatureItemId);

                        // Check if the existing e-mail signature exists.
                        if (existingUnifiedSignatureServiceClientEMailSignature == null)
                        {
                            // Get language from DB.
                            unifiedSignatureServiceClientEMailSignature.UnifiedSignatureServiceClientEMailSignatureLanguage = context.EMailSignatureLanguages.FirstOrDefault(m => m.EMailSignatueLanguageCode == unifiedSignatureServiceClientEMailSignature.UnifiedSignatureServiceClientEMailSignatureLanguage.EMailSignatueLanguageCode);

                            // Add new UnifiedSignatureServiceClientEMailSignature record to DB.
                            context.UnifiedSignatureServiceClientEMailSignatures.Add(unifiedSignatureServiceClientEMailSignature);

                            // Leave current iteration of the loop.
                            continue;
                        }

                        // Attach the existing e-mail signature.
                        context.UnifiedSignatureServiceClientEMailSignatures.Attach(existingUnifiedSignatureServiceClientEMailSignature);

                        // Mark the existing e-mail signature as modified.
                        context.Entry(existingUnifiedSignatureServiceClientEMailSignature).State = EntityState.Modified;

                        // Update the name of the existing e-mail signature.
                        existingUnifiedSignatureServiceClientEMailSignature.UnifiedSignatureServiceClientEMailSignatureName = unifiedSignatureServiceClientEMailSignature.UnifiedSignatureServiceClientEMailSignatureName;

                        // Set up the language of the existing e-mail signature.
                        existingUnifiedSignatureServiceClientEMailSignature.UnifiedSignatureServiceClientEMailSignatureLanguage = context.EMailSignatureLanguages.FirstOrDefault(m => m.EMailSignatueLanguageCode == unifiedSignatureServiceClientEMailSignature.UnifiedSignatureServiceClientEMailSignatureLanguage.EMailSignatueLanguageCode);

                    }

                    // Detect changes.
                    context.ChangeTracker.DetectChanges();

                    // Save changes.
                    context.SaveChanges();
                }
                finally
                {
                    // The finally disposes the context on every exit from the inner try, including
                    // the early return when no signatures are sent and any exception on its way to
                    // the outer catch.
                    if (context != null)
                    {
                        // Disconnect from the database.
                        context.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                // The exception is written with the method name as prefix and is not rethrown. A
                // caller therefore gets the same normal return for a rejected guid, an unknown
                // client or a failed save as for success.
                Logger.Instance.WriteException(e, "SendUnifiedSignatureServiceClientState: ");
            }
        }

        #endregion / Installer Loader Client Methods /
    }
}
