using System;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;
using Core;
using LordeTro.Exceptions;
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
    public class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        /// <summary>
        /// Implements <see cref="IUnifiedEMailSignatureService.SendUnifiedSignatureServiceClientStatus" />.
        /// </summary>
        /// <param name="connectingClientGuid"><inheritdoc cref="IUnifiedEMailSignatureService.SendUnifiedSignatureServiceClientStatus" /></param>
        /// <param name="unifiedSignatureServiceClientStatus"><inheritdoc cref="IUnifiedEMailSignatureService.SendUnifiedSignatureServiceClientStatus" /></param>
        [ServiceAccess(UnifiedSignatureServiceClientType.MicrosoftOutlook2013)]
        [ServiceAccess(UnifiedSignatureServiceClientType.MicrosoftOutlook2013MicrosoftOutlookGPO)]
        [ServiceAccess(UnifiedSignatureServiceClientType.MicrosoftOutlook2013VELTATOSetup)]
        [ServiceAccess(UnifiedSignatureServiceClientType.MicrosoftOutlook2016)]
        [ServiceAccess(UnifiedSignatureServiceClientType.MicrosoftOutlook2016MicrosoftOutlookGPO)]
        [ServiceAccess(UnifiedSignatureServiceClientType.MicrosoftOutlook2016VELTATOSetup)]
        [ServiceAccess(UnifiedSignatureServiceClientType.MicrosoftOutlook2013MicrosoftOutlookGPOForcedRemoval)]
        [ServiceAccess(UnifiedSignatureServiceClientType.MicrosoftOutlook2016MicrosoftOutlookGPOForcedRemoval)]
        public void SendUnifiedSignatureServiceClientStatus(Guid connectingClientGuid, UnifiedSignatureServiceClientStatus unifiedSignatureServiceClientStatus)
        {
            // Every failure below, including both validation failures, ends in the catch block and
            // is only logged, so the caller of this void operation never learns whether the status
            // was stored.
            try
            {
                // Validate behaviour parameters.
                if (StringUtilities.IsNullOrEmpty(connectingClientGuid, Guid.Empty))
                {
                    // Guid.Empty is treated as a missing identifier and rejected before a database
                    // context is created.
                    throw new ValidationException(ExceptionMessages.Get(10782));
                }
                // Validation done.

                Logger.Log(string.Format(ExceptionMessages.Get(13795), ExceptionMessages.Get(13945), connectingClientGuid), EventSeverity.Debug);

                // Create the database context. To take advantage of ADO.NET connection pooling, create the context
                // as late as possible and dispose it as soon as the operation is finished.
                using (UnifiedEMailSignatureContext dbContext = new UnifiedEMailSignatureContext())
                {
                    // The Include calls load the IP addresses, e-mail signatures and installed
                    // version together with the client in the same query, although only scalar
                    // fields are changed below.
                    Logger.Log(string.Format(ExceptionMessages.Get(14028), ExceptionMessages.Get(13945), connectingClientGuid), EventSeverity.Verbose);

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
                        throw new ValidationException(ExceptionMessages.Get(11222));
                    }

                    Logger.Log(string.Format(ExceptionMessages.Get(14141),
                        ExceptionMessages.Get(13945),
                        connectingClientGuid,
                        unifiedSignatureServiceClient.UnifiedSignatureServiceClientName,
                        unifiedSignatureServiceClient.UnifiedSignatureServiceClientType,
                        unifiedSignatureServiceClientStatus), EventSeverity.Verbose);

                    // Store the status on the client.
                    unifiedSignatureServiceClient.UnifiedSignatureServiceClientStatus = unifiedSignatureServiceClientStatus;
                    // The report time is the server's current time, not a time supplied by the
                    // client.
                    unifiedSignatureServiceClient.UnifiedSignatureServiceClientLastSendStatusDateTime = DateTimeUtilities.CurrentDateTime;
                    // The status entry is written before SaveChanges, so it is recorded as
                    // accepted even when the save that follows throws.
                    SignatureServiceHelper.WriteClientStatus(connectingClientGuid,
                        unifiedSignatureServiceClientStatus,
                        unifiedSignatureServiceClient.UnifiedSignatureServiceClientState,
                        "",
                        UnifiedSignatureServiceOperationStatus.Accepted);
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
                Logger.Log(exception, ExceptionMessages.Get(13945));
            }
        } // public void SendUnifiedSignatureServiceClientStatus(Guid connectingClientGuid, UnifiedSignatureServiceClientStatus unifiedSignatureServiceClientStatus) End.
    }
}
