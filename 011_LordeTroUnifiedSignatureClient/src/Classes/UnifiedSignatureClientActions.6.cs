using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Sc = System.Configuration;

using System.Data.Entity;
using System.Data.SqlClient;
using System.Data.SqlServerCe;
using System.Data.Entity.ModelConfiguration;
using LordeTro.UnifiedSignature.Client.Models;

using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.Infrastructure;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
namespace LordeTro.UnifiedSignature.Client.Classes
{
    public sealed partial class UnifiedSignatureClientActions
    {
        /// <summary>
        /// Logs start and end of the run, and any exception, including a missing path, is logged
        /// and swallowed, so callers get no signal of failure.
        /// </summary>
        public void CleanOldEmailSignatureFiles(string targetDirectoryPath, TimeSpan lastAccessed, bool deleteRecursive = true)
        {
            
            try
            {
                UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                    UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0} {1}", "CleanOldEmailSignatureFiles: ", "Unified Signature Service Directory Cleaning requested."), EventSeverity.info);
                
                if (string.IsNullOrEmpty(targetDirectoryPath))
                {
                        // A null or empty path is rejected before any file system work; the
                        // exception is caught below and only logged.
                        throw new Exception("Target Directory path must be provided and cannot be null or empty.");
                }
                // Uses the current client's e-mail client configuration together with the caller's
                // age threshold and recursion flag.
                SignatureConfiguration.CopyDirectoryRecursively(UnifiedSignatureServiceContext.Instance.CurrentClient.EMailClientConfiguration, targetDirectoryPath, lastAccessed, deleteRecursive);



                UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                    UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0} {1}", "CleanOldEmailSignatureFiles: ", "Unified Signature Service Copy Directory completed."), EventSeverity.info);
                
            }
            catch (Exception ex)
            {
                UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureException(
                      UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), ex, "CleanOldEmailSignatureFiles: ", EventSeverity.error);
            }
            
        }

        /// <summary>
        /// Returns an empty list when no signatures are stored, and null when reading the local
        /// store fails, so callers must handle both.
        /// </summary>
        public List<Common.Models.Client.UnifiedSignatureServiceClientEMailSignature> GetConfiguredClientEmailSignaturesForService()
        {
            UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0}{1}", "GetConfiguredClientEmailSignaturesForService: ", "Unified Signature Service Client Configured Signatures list requested."), EventSeverity.info);

            try
            {
                // The context is disposed when the block exits, so the related languages and files
                // must be loaded eagerly before that point.
                using (var usclc = UnifiedSignatureServiceContext.Instance.CreateUnifiedSignatureServiceClientContext())
                {
                    // Both Include calls load the language and file collections now; without them,
                    // touching those navigation properties after the context is disposed would not
                    // work.
                    var CEMail = usclc.UnifiedSignatureClientEMailSignature.Include(cems => cems.EMailSignatureLanguage).Include(c => c.EMailSignatureFiles).ToList();

                    if (CEMail.Count == 0)
                    {
                        UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                            UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0}{1}", "GetConfiguredClientEmailSignaturesForService: ", "No Unified Signature Service Client Configured Signatures were found."), EventSeverity.info);
                        return new List<Common.Models.Client.UnifiedSignatureServiceClientEMailSignature>();
                    }

                    UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                        UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0}Retreived {1} Unified Signature Service Client Configured Signatures.", "GetConfiguredClientEmailSignaturesForService: ", CEMail.Count), EventSeverity.info);

                    // Builds a new list typed as the common model, so the stored entities must be
                    // assignable to that type.
                    return CEMail.ToList<Common.Models.Client.UnifiedSignatureServiceClientEMailSignature>();
                }
            
            }
            catch (Exception ex)
            {
                UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureException(
                    UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), ex, "GetConfiguredClientEmailSignaturesForService: ", EventSeverity.error);
                return null;
            }
        }

        /// <summary>
        /// Same query as the service variant, but returns the local model entities directly: an
        /// empty list when none exist, null when the read fails.
        /// </summary>
        public List<LordeTro.UnifiedSignature.Client.Models.UnifiedSignatureClientEMailSignature> GetConfiguredClientEmailSignaturesForClient()
        {
            UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0}{1}", "GetConfiguredClientEmailSignaturesForClient: ", "Unified Signature Service Client Configured Signatures list requested."), EventSeverity.info);

            try
            {
                using (var usclc = UnifiedSignatureServiceContext.Instance.CreateUnifiedSignatureServiceClientContext())
                {
                    var CEMail = usclc.UnifiedSignatureClientEMailSignature.Include(cems => cems.EMailSignatureLanguage).Include(c => c.EMailSignatureFiles).ToList();

                    if (CEMail.Count == 0)
                    {
                        UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                            UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0}{1}", "GetConfiguredClientEmailSignaturesForClient: ", "No Unified Signature Service Client Configured Signatures were found."), EventSeverity.info);
                        return new List<LordeTro.UnifiedSignature.Client.Models.UnifiedSignatureClientEMailSignature>();
                    }

                    UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                        UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0}Retreived {1} Unified Signature Service Client Configured Signatures.", "GetConfiguredClientEmailSignaturesForClient: ", CEMail.Count), EventSeverity.info);

                    // The list is returned as loaded, with its language and file collections
                    // already filled in.
                    return CEMail;
                }
            

            }
            catch (Exception ex)
            {
                UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureException(
                    UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), ex, "GetConfiguredClientEmailSignaturesForClient: ", EventSeverity.error);
                return null;
            }
        }

        /// <summary>
        /// Applies a signature to the mail client when this is an Outlook client and the signature
        /// is assigned to the user. A null argument or any exception gives RESULT_FAILED.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse ConfigureEMailSignature(EMailSignature eMailSignature)
        {
            UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0}{1}", "ConfigureEMailSignature: ", "Unified Signature Service Client EMail Signature Configuration requested."), EventSeverity.info);
            try {
                if (eMailSignature == null) {
                    // Thrown inside the try so that a null argument also ends in a failed response
                    // and an error state instead of escaping to the caller.
                    throw new ArgumentNullException("eMailSignature");
                }
                // Reads EMailSignatureFiles.Count, so a signature whose file collection is null
                // fails here and takes the error path.
                UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                    UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0}Staring to configure email signature {1} with GUID {2} containing {3} files on client {4}.", "ConfigureEMailSignature: ", eMailSignature.Name, eMailSignature.EMailSignatureGuid, eMailSignature.EMailSignatureFiles.Count, UnifiedSignatureServiceContext.Instance.CurrentClient.ClientName), EventSeverity.info);

            // The signature is handed to the active mail client configuration only for the
            // Outlook, Outlook10 and Outlook07 product types.
            if (UnifiedSignatureServiceContext.Instance.CurrentClient.ProductType == UnifiedSignatureServiceClientType.Outlook 
                    || UnifiedSignatureServiceContext.Instance.CurrentClient.ProductType == UnifiedSignatureServiceClientType.Outlook10 
                        || UnifiedSignatureServiceContext.Instance.CurrentClient.ProductType == UnifiedSignatureServiceClientType.Outlook07) {
            
                // Only a signature assigned to both this client and its user is applied; any other
                // signature returns RESULT_FAILED and sets STATUS_CONFIG_ERROR instead of being
                // written to the mail client.
                if (UnifiedSignatureServiceContext.Instance.CurrentClient.ConfiguredForClientANDUser(eMailSignature))
                {

                        // The response from the mail client configuration is held here; the method
                        // builds its own response below.
                        UnifiedSignatureServiceOperationResponse ConfigEmailSignature = UnifiedSignatureServiceContext.Instance.ServiceConfiguration.ActiveandEnabledEMailClientConfiguration.ConfigureEMailSignature(eMailSignature);

                }
                else
                {
                    UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                        UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0}Email Signature {1} with GUID {2} was not associated to a group the user {3} was assigned to.", "ConfigureEMailSignature: ", eMailSignature.Name, eMailSignature.EMailSignatureGuid, UnifiedSignatureServiceContext.Instance.CurrentClient.ClientUserName), EventSeverity.info);
                        UnifiedSignatureServiceContext.Instance.CurrentClient.SetClientApplicationState(UnifiedSignatureServiceClientStatus.STATUS_CONFIG_ERROR);
                        return new UnifiedSignatureServiceOperationResponse(
                            UnifiedSignatureServiceOperationStatus.RESULT_FAILED, string.Format("{0}Email Signature {1} with GUID {2} was not associated to a group the user {3} was assigned to.", "ConfigureEMailSignature: ", eMailSignature.Name, eMailSignature.EMailSignatureGuid, UnifiedSignatureServiceContext.Instance.CurrentClient.ClientUserName));
                }
            }
            // Reached by every client product type, including those outside the three Outlook
            // types, which skip the apply step entirely. Each such call records
            // STATUS_CONFIG_UNVERIFIED_HANDLED and returns RESULT_SUCCEEDED with an empty message.
            UnifiedSignatureServiceContext.Instance.CurrentClient.SetClientApplicationState(UnifiedSignatureServiceClientStatus.STATUS_CONFIG_UNVERIFIED_HANDLED);

                return new UnifiedSignatureServiceOperationResponse(
                    UnifiedSignatureServiceOperationStatus.RESULT_SUCCEEDED, "");
            }catch (Exception ex)
            {
                // Any exception, including the null-argument check, is turned into a failed
                // response carrying the exception message rather than being rethrown, and the
                // client state is set to STATUS_CONFIG_ERROR first so the stored status matches
                // the failure.
                UnifiedSignatureServiceContext.Instance.CurrentClient.SetClientApplicationState(UnifiedSignatureServiceClientStatus.STATUS_CONFIG_ERROR);
                UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureException(
                    UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), ex, "ConfigureEMailSignature: ", EventSeverity.error);
                return new UnifiedSignatureServiceOperationResponse(
                    UnifiedSignatureServiceOperationStatus.RESULT_FAILED, ex.Message);
            }
            
        }

        /// <summary>
        /// Removes a signature from the mail client. A null argument or any exception gives
        /// RESULT_FAILED with the exception message.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse UnConfigureEmailSignature(EMailSignature eMailSignature)
        {
            UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0}{1}", "UnConfigureEmailSignature: ", "Unified Signature Service Client EMail Signature UnConfiguration requested."), EventSeverity.info);

            try
            {
                if (eMailSignature == null)
                {

                    // Thrown inside the try so that a null argument becomes a failed response with
                    // the removal error state.
                    throw new ArgumentNullException("eMailSignature");
                }
                
            UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureEvent(
                UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), string.Format("{0}Staring to unconfigure email signature {1} with GUID {2} containing {3} files.", "UnConfigureEmailSignature: ", eMailSignature.Name, eMailSignature.EMailSignatureGuid, eMailSignature.EMailSignatureFiles.Count), EventSeverity.info);
            // The removal is passed to the active mail client configuration for every client
            // product type; no Outlook or assignment check is made here, unlike
            // ConfigureEMailSignature.
            UnifiedSignatureServiceOperationResponse UnconfigEmailSignature = UnifiedSignatureServiceContext.Instance.ServiceConfiguration.ActiveandEnabledEMailClientConfiguration.UnConfigureEMailSignature(eMailSignature);

                // STATUS_REMOVED_FROM_CLIENT is recorded whenever the call above returns without
                // throwing, whatever response it gives.
                UnifiedSignatureServiceContext.Instance.CurrentClient.SetClientApplicationState(UnifiedSignatureServiceClientStatus.STATUS_REMOVED_FROM_CLIENT);
                return new UnifiedSignatureServiceOperationResponse(
                  UnifiedSignatureServiceOperationStatus.RESULT_SUCCEEDED, "");
               }catch (Exception ex)
                {
                // Failures during removal get their own status, STATUS_ERROR_REMOVING_FROM_CLIENT,
                // distinct from the configuration error status.
                UnifiedSignatureServiceContext.Instance.CurrentClient.SetClientApplicationState(UnifiedSignatureServiceClientStatus.STATUS_ERROR_REMOVING_FROM_CLIENT);
                UnifiedSignatureServiceContext.Instance.Log.LogUnifiedSignatureException(
                    UnifiedSignatureServiceContext.Instance.ServiceConfiguration.Logging.CreateEventLogSource(), ex, "UnConfigureEmailSignature: ", EventSeverity.error);
                return new UnifiedSignatureServiceOperationResponse(
                    UnifiedSignatureServiceOperationStatus.RESULT_FAILED, ex.Message);
            }
        }
    }
}
