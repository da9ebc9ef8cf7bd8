using System;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using Core;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Client;

namespace LordeTro.UnifiedSignature.Service.Models
{
    /// <summary>
    /// A class implementing the Unified Email Signature Service.
    /// </summary>
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        /// <summary>
        /// Implements <see cref="IUnifiedEMailSignatureService.SendUnifiedSignatureServiceClientStatus" />.
        /// </summary>
        /// <param name="connectingClientGuid"><inheritdoc cref="IUnifiedEMailSignatureService.SendUnifiedSignatureServiceClientStatus" /></param>
        /// <param name="unifiedSignatureServiceClientStatus"><inheritdoc cref="IUnifiedEMailSignatureService.SendUnifiedSignatureServiceClientStatus" /></param>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        public void SendUnifiedSignatureServiceClientStatus(Guid connectingClientGuid, UnifiedSignatureServiceClientStatus unifiedSignatureServiceClientStatus)
        {
            // Every failure below, including both validation failures, ends in the catch block and
            // is only logged, so the caller of this void operation never learns whether the status
            // was stored.
            try
            {
                // Validate behaviour parameters.
                if (connectingClientGuid == Guid.Empty)
                {
                    // Guid.Empty is treated as a missing identifier and rejected before a database
                    // context is created.
                    throw new ArgumentException(StringPool.GetString(10782));
                }
                // Validation done.

                // Create the database context. To take advantage of ADO.NET connection pooling, create the context
                // as late as possible and dispose it as soon as the operation is finished.
                using (UnifiedEMailSignatureContext dbContext = new UnifiedEMailSignatureContext())
                {
                    // The Include calls load the IP addresses, e-mail signatures and installed
                    // version together with the client in the same query, although only scalar
                    // fields are changed below.

                    // ...Retrieve the connecting client from database.
                    UnifiedSignatureServiceClient unifiedSignatureServiceClient = dbContext.UnifiedSignatureServiceClients
                            .Where(client => client.UnifiedSignatureServiceClientId == connectingClientGuid)
                            .Include(client => client.UnifiedSignatureServiceClientIpAddresses)
                            .Include(client => client.UnifiedSignatureServiceClientEmailSignatures)
                            .Include(client => client.UnifiedSignatureServiceClientInstalledVersion)
                            .FirstOrDefault();

                    // Check the client from the signatures database.
                    if (unifiedSignatureServiceClient == null)
                    {
                        // A well-formed identifier with no matching client record is rejected here
                        // before any field is changed, so nothing is saved for unknown clients.
                        throw new ArgumentException(StringPool.GetString(11222));
                    }

                    // Store the status on the client.
                    unifiedSignatureServiceClient.UnifiedSignatureServiceClientLastStatus = unifiedSignatureServiceClientStatus;
                    // The report time is the server's current time, not a time supplied by the
                    // client.
                    unifiedSignatureServiceClient.UnifiedSignatureServiceClientLastSynched = DateTime.Now;
                    // The status entry is written before SaveChanges, so it is recorded as
                    // accepted even when the save that follows throws.
                    GlobalFunctions.LogStatusMessage(connectingClientGuid,
                        unifiedSignatureServiceClientStatus,
                        unifiedSignatureServiceClient.UnifiedSignatureServiceClientLastState,
                        "",
                        UnifiedSignatureServiceOperationStatus.Acknowledged);
                    // Change detection is called explicitly before saving so that the status and
                    // report time set above are picked up even if automatic change detection is
                    // turned off on this context.
                    dbContext.ChangeTracker.DetectChanges();
                    // The affected row count is kept in a variable but not checked, so a save that
                    // affects zero rows is not reported.
                    int saveChangesResult = dbContext.SaveChanges();

                } // using (UnifiedEMailSignatureContext dbContext = new UnifiedEMailSignatureContext()) End

            } // try End.
            catch (Exception exception)
            {
                // The exception is logged and then swallowed, so a WCF fault is never returned to
                // the client from this method.
                Logger.Instance.WriteException(exception, "SendUnifiedSignatureServiceClientStatus: ");
            }
        } // public void SendUnifiedSignatureServiceClientStatus(Guid connectingClientGuid, UnifiedSignatureServiceClientStatus unifiedSignatureServiceClientStatus) End.
    }
}
