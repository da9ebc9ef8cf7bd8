using System;
using System.Data.Entity;
using System.Linq;
using System.ServiceModel;

using Core;

using LordeTro.Shared.Infrastructure;

using LordeTro.Signatures.Common.Classes;

using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Contracts;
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
        [ServiceAccess(UnifiedSignatureServiceClientType.Unconfigure)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Configurator)]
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

                if(!SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid, Constants.UnconfigureResponse))
                {
                    // Fault the service.

                    throw UnifiedSignatureServiceExceptionManager.FaultUnauthorizedService();
                }

                // Validate the incoming parameters.  It's important to vet all incoming data because it could be
                // from an external source.

                if(unifiedSignatureServiceClientGuidLocal == Guid.Empty)
                {
                    // Fault the service.

                    throw UnifiedSignatureServiceExceptionManager.FaultUnauthorizedService(Constants.UnifiedClient);
                }

                // The signature is checked only after the caller's rights and the client GUID, so
                // an unauthorized caller is turned away before its input is inspected.
                if(!eMailSignature.IsValid())
                {
                    // Fault the service.

                    throw UnifiedSignatureServiceExceptionManager.FaultEMailSignatureRequired();
                }

                // This entry is written before the database lookup, so the request is on record
                // even when the client turns out not to be registered.
                Logger.WriteEntry(String.Format(MessageContent.UnconfigureClientEMailSignatureDetails, Constants.UnifiedEMailSignatureService,
                        eMailSignature.ToString(), eMailSignature.Id, unifiedSignatureServiceClientGuidLocal), EventSeverity.Information);

                // Get a data context.

                using(UnifiedEMailSignatureContext context = Database.GetContext())
                {
                    // Log.

                    Logger.WriteEntry(String.Format(MessageContent.RecordWasUpdatedForClient, Constants.UnifiedEMailSignatureService,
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

                        throw UnifiedSignatureServiceExceptionManager.FaultUnauthorizedService(MessageContent.ClientNotConfigured);
                    }

                    // Log.

                    Logger.WriteEntry(String.Format(MessageContent.RecordBeingReadForClient, Constants.UnifiedEMailSignatureService,
                                                    client.ToString(), eMailSignature.ToString(), eMailSignature.Id),
                                      EventSeverity.Information);

                    // Notify the client that the signature configuration should be removed.

                    NotifySingleClient(UnifiedSignatureServiceNotificationType.Unconfigure, unifiedSignatureServiceClientGuidLocal, eMailSignature);

                    // Log.

                    Logger.WriteEntry(String.Format(MessageContent.UnifiedEMailSignatureHasBeenUnConfiguredForClient, Constants.UnifiedEMailSignatureService,
                        client.ToString(), eMailSignature.ToString(), eMailSignature.Id), EventSeverity.Information);
                }

                // Return success.

                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, "");
            }
            catch(Exception exception)
            {
                // Log.

                Logger.WriteEntry(exception, Constants.UnifiedEMailSignatureService);

                // Return failure.

                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, exception.Message);
            }
        }

        // This method is used to determine if an e-mail signature should be configured for a user.
        [ServiceAccess(UnifiedSignatureServiceClientType.Administrator)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Client)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Configurator)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Unconfigure)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Unified)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnconfigureClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.DataService)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Test)]
        // This method returns true if the e-mail signature should be configured for the specified user, false otherwise.
        public Boolean ShouldConfigureEmailSignatureForUser(Guid connectingClientGuid, EMailSignature eMailSignature, String eMailSignatureUsername,
                                                            DataSourceProviderType unifiedSignatureServiceDataSourceProviderType)
        {
            // Log.

            Logger.WriteEntry(String.Format(MessageContent.BeginUserShouldConfigureEmailSignatureForUser, Constants.ShouldConfigureEmailSignatureForUser,
                connectingClientGuid, eMailSignature.ToString(), eMailSignature.Id), EventSeverity.Information);

            // Only the code inside this block is guarded; the opening log entry above runs outside
            // it. Any failure in here makes the method return false, so false can mean either that
            // the signature should not be configured or that the request failed.
            try
            {
                // Determine if this client is authorized to use this method.

                if(!SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid, Constants.GetConfigurationSetting))
                {
                    // Fault the service.

                    throw UnifiedSignatureServiceExceptionManager.FaultUnauthorizedService();
                }

                // Validate the incoming parameters.  It's important to vet all incoming data because it could be
                // from an external source.

                if(!eMailSignature.IsValid())
                {
                    // Fault the service.

                    throw UnifiedSignatureServiceExceptionManager.FaultEMailSignatureRequired();
                }

                // The username is checked only after the signature has passed validation, so a
                // request with neither gets the signature fault.
                if(eMailSignatureUsername.IsEmpty())
                {
                    // Fault the service.

                    throw UnifiedSignatureServiceExceptionManager.FaultUnauthorizedService(MessageContent.EMailSignatureUserNameRequired);
                }

                // A provider type of None is refused before the group lookup runs.
                if(unifiedSignatureServiceDataSourceProviderType == DataSourceProviderType.None)
                {
                    // Fault the service.

                    throw UnifiedSignatureServiceExceptionManager.FaultUnauthorizedService(MessageContent.DataSourceProviderRequired);
                }

                // Log.

                Logger.WriteEntry(String.Format(MessageContent.ShouldConfigureEMailSignatureForUserIsValidating, Constants.ShouldConfigureEmailSignatureForUser,
                    connectingClientGuid, eMailSignature.ToString(), eMailSignature.Id),
                   EventSeverity.Information);

                // Return whether the user should be configured.

                return (SignatureServiceHelper.HasMatchingSignatureGroup(eMailSignature, eMailSignatureUsername,
                                                                      DataSourceProviderType.Unknown));
            }
            catch(Exception exception)
            { 
                // Log the exception.

                Logger.WriteEntry(exception, Constants.ShouldConfigureEmailSignatureForUser);

                // Return failure.

                return false;
            }
        }
    }
}
