using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Core;
using LordeTro.Exceptions;
using LordeTro.Exceptions.Classes;
using LordeTro.Exceptions.Enumerations;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Common.Models;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using EventSeverity = LordeTro.Shared.Infrastructure.EventSeverity;
using Logger = LordeTro.Shared.Infrastructure.Logger;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        #region / Installer Loader Client Methods /

        [ServiceAccess(UnifiedSignatureServiceClientType.InstallerLoader)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Installer)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureTestTool)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureUpdater)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInvoker)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureAdministrationTool)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementConsole)]
        public void SendUnifiedSignatureServiceClientState(Guid connectingClientGuid, UnifiedSignatureServiceClientState unifiedSignatureServiceClientState, List<UnifiedSignatureServiceClientEMailSignature> unifiedSignatureServiceClientEMailSignatures = null)
        {
            try
            {
                // Check if the issuing client guid is an empty guid.
                if (connectingClientGuid == new Guid()) throw new UnifiedSignatureException(StringRepository.ServiceMessageIncomingClientHasEmptyGuid);

                // Log task is starting.
                Logger.Instance.Log(String.Concat(StringRepository.ServiceMessageSendClientStateStart, StringRepository.ServiceMessageGenericDevider, connectingClientGuid), EventSeverity.Information);

                // Create a new database context.
                var context = new UnifiedEMailSignatureContext();
                try
                {
                    // Log task status.
                    Logger.Instance.Log(String.Concat(StringRepository.ServiceMessageGettingExistingUnifiedSignatureServiceClient, StringRepository.ServiceMessageGenericDevider, connectingClientGuid), EventSeverity.Information);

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
                    if (existingUnifiedSignatureServiceClient == null) throw new UnifiedSignatureException(StringRepository.FaultReasonUnableToGetSpecificClient);

                    // Log task status.
                    Logger.Instance.Log(String.Format(StringRepository.ServiceMessageStateUpdated, StringRepository.ServiceMessageGenericDevider, connectingClientGuid, existingUnifiedSignatureServiceClient.UnifiedSignatureServiceClientName, existingUnifiedSignatureServiceClient.UnifiedSignatureServiceClientStatus, unifiedSignatureServiceClientState), EventSeverity.Information);

                    // Update the client state
                    existingUnifiedSignatureServiceClient.UnifiedSignatureServiceClientState = unifiedSignatureServiceClientState;

                    // Update the last check in date time.
                    existingUnifiedSignatureServiceClient.UnifiedSignatureServiceClientLastCheckIn = DateTime.Now;

                    // Write the client status.
                    SignatureServiceHelper.WriteClientStatus(connectingClientGuid, existingUnifiedSignatureServiceClient.UnifiedSignatureServiceClientStatus, unifiedSignatureServiceClientState, "", UnifiedSignatureServiceOperationStatus.Success);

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

                        // Update the version of the existing e-mail signature.
                        existingUnifiedSignatureServiceClientEMailSignature.UnifiedSignatureServiceClientEMailSignatureVersion = unifiedSignatureServiceClientEMailSignature.UnifiedSignatureServiceClientEMailSignatureVersion;
                    }

                    // Detect changes.
                    context.ChangeTracker.DetectChanges();

                    // Save changes.
                    context.SaveChanges();
                }
                finally
                {
                    if (context != null)
                    {
                        // Disconnect from the database.
                        context.Dispose();
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Instance.Log(e, StringRepository.ServiceMessageGenericDevider);
            }
        }

        #endregion / Installer Loader Client Methods /
    }
}
