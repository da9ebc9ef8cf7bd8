using System;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;

using LordeTro.Shared.Infrastructure;

using LordeTro.Signatures.Common.Classes;

using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;

using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;

// This namespace contains the model classes of the UnifiedSignature.Service project.
namespace LordeTro.UnifiedSignature.Service.Models
{

    // This class is the implementation of the IUnifiedEMailSignatureService interface.
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {

        // This method is used to uninstall the current signature on a client machine.
        // It is meant to be invoked when an administrator needs to ensure that signatures
        // are no longer configured on a particular client machine.
        // The method returns the status.
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        // This method returns this operation status
        public UnifiedSignatureServiceOperationResponse UnConfigureEmailSignatureOnClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid,
                                                                                          EMailSignature eMailSignature)
        {
            // Record this client GUID for the lookup and logging.

            Guid unifiedSignatureServiceClientGuidLocal = unifiedSignatureServiceClientGuid;

            // Every failure in this block, including the authorization and validation faults
            // thrown here, is caught below and returned as a Failure response carrying the
            // exception message. No fault reaches the caller.
            try
            {

                // Determine if this client is authorized to use this method.

                if(!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                {
                    // Fault the service.

                    throw new UnauthorizedAccessException();
                }

                // Validate the incoming parameters.  It's important to vet all incoming data because it could be
                // from an external source.

                if(unifiedSignatureServiceClientGuidLocal == Guid.Empty)
                {
                    // Fault the service.

                    throw new ArgumentException("A client GUID is required.");
                }

                // The signature is checked only after the caller's rights and the client GUID, so
                // an unauthorized caller is turned away before its input is inspected.
                if(!EMailSignature.IsValid(eMailSignature))
                {
                    // Fault the service.

                    throw new InvalidEMailSignatureException();
                }

                // This entry is written before the database lookup, so the request is on record
                // even when the client turns out not to be registered.
                Logger.Instance.WriteToLogFile(String.Format("{0}: unconfigure signature {1} ({2}) on client {3}.", "UnConfigureEmailSignatureOnClient",
                        eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureItemId, unifiedSignatureServiceClientGuidLocal), EventSeverity.Information);

                // Get a data context.

                using(UnifiedEMailSignatureContext context = new UnifiedEMailSignatureContext())
                {
                    // Log.

                    Logger.Instance.WriteToLogFile(String.Format("{0}: reading client {1}.", "UnConfigureEmailSignatureOnClient",
                    unifiedSignatureServiceClientGuidLocal),  EventSeverity.Information);

                    // Read the current client from the database based on the GUID.

                    UnifiedSignatureServiceClient client = context.UnifiedSignatureServiceClients.
                        Where(c => c.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuidLocal).
                                         Include(c => c.UnifiedSignatureServiceClientIpAddresses).
                                         Include(c => c.UnifiedSignatureServiceClientInstalledVersion).FirstOrDefault();

                    // Verify that we have the client.

                    if(client == null)
                    {
                        // Fault the service.

                        throw new ArgumentException("The client is not registered.");
                    }

                    // Log.

                    Logger.Instance.WriteToLogFile(String.Format("{0}: client {1}, signature {2} ({3}).", "UnConfigureEmailSignatureOnClient",
                                                    client.UnifiedSignatureServiceClientName, eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureItemId),
                                      EventSeverity.Information);

                    // Notify the client that the signature configuration should be removed.

                    NotifySingleClient(UnifiedSignatureServiceNotificationType.EmailSignatureRemovalRequested, unifiedSignatureServiceClientGuidLocal, eMailSignature);

                    // Log.

                    Logger.Instance.WriteToLogFile(String.Format("{0}: signature {2} ({3}) unconfigured on client {1}.", "UnConfigureEmailSignatureOnClient",
                        client.UnifiedSignatureServiceClientName, eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureItemId), EventSeverity.Information);
                }

                // Return success.

                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, "");
            }
            catch(Exception exception)
            {
                // Log.

                Logger.Instance.WriteException(exception, "UnConfigureEmailSignatureOnClient: ");

                // Return failure.

                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, exception.Message);
            }
        }

        // This method is used to determine if an e-mail signature should be configured for a user.
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        // This method returns true if the e-mail signature should be configured for the specified user, false otherwise.
        public Boolean ShouldConfigureEmailSignatureForUser(Guid connectingClientGuid, EMailSignature eMailSignature, String eMailSignatureUsername,
                                                            DataSourceProviderType unifiedSignatureServiceDataSourceProviderType)
        {
            // Log.

            Logger.Instance.WriteToLogFile(String.Format("{0}: client {1}, signature {2} ({3}).", "ShouldConfigureEmailSignatureForUser",
                connectingClientGuid, eMailSignature?.EMailSignatureName, eMailSignature?.EMailSignatureItemId), EventSeverity.Information);

            // Only the code inside this block is guarded; the opening log entry above runs outside
            // it. Any failure in here makes the method return false, so false can mean either that
            // the signature should not be configured or that the request failed.
            try
            {
                // Determine if this client is authorized to use this method.

                if(!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                {
                    // Fault the service.

                    throw new UnauthorizedAccessException();
                }

                // Validate the incoming parameters.  It's important to vet all incoming data because it could be
                // from an external source.

                if(!EMailSignature.IsValid(eMailSignature))
                {
                    // Fault the service.

                    throw new InvalidEMailSignatureException();
                }

                // The username is checked only after the signature has passed validation, so a
                // request with neither gets the signature fault.
                if(string.IsNullOrEmpty(eMailSignatureUsername))
                {
                    // Fault the service.

                    throw new ArgumentException("An e-mail signature user name is required.");
                }

                // A provider type of Invalid is refused before the group lookup runs.
                if(unifiedSignatureServiceDataSourceProviderType == DataSourceProviderType.Invalid)
                {
                    // Fault the service.

                    throw new ArgumentException("A data source provider is required.");
                }

                // Log.

                Logger.Instance.WriteToLogFile(String.Format("{0}: validating client {1}, signature {2} ({3}).", "ShouldConfigureEmailSignatureForUser",
                    connectingClientGuid, eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureItemId),
                   EventSeverity.Information);

                // Return whether the user should be configured.

                return (GlobalFunctions.ShouldConfigureEmailSignatureForUser(eMailSignature, eMailSignatureUsername,
                                                                      unifiedSignatureServiceDataSourceProviderType));
            }
            catch(Exception exception)
            { 
                // Log the exception.

                Logger.Instance.WriteException(exception, "ShouldConfigureEmailSignatureForUser: ");

                // Return failure.

                return false;
            }
        }
    }
}
