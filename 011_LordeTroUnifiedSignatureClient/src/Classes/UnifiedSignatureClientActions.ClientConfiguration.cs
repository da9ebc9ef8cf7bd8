using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using System.Data.Entity;
using LordeTro.UnifiedSignature.Client.Models;

using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Classes;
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
                Logger.Instance.WriteToLogFile(string.Format("{0} {1}", "CleanOldEmailSignatureFiles: ", "Unified Signature Service Directory Cleaning requested."), EventSeverity.Information);
                
                if (string.IsNullOrEmpty(targetDirectoryPath))
                {
                        // A null or empty path is rejected before any file system work; the
                        // exception is caught below and only logged.
                        throw new Exception("Target Directory path must be provided and cannot be null or empty.");
                }
                // Uses the client's signature file store together with the caller's age threshold
                // and recursion flag.
                UnifiedSignatureClientFileStore.Instance.CleanOldEmailSignatureFiles(targetDirectoryPath, lastAccessed, deleteRecursive);



                Logger.Instance.WriteToLogFile(string.Format("{0} {1}", "CleanOldEmailSignatureFiles: ", "Unified Signature Service Copy Directory completed."), EventSeverity.Information);
                
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "CleanOldEmailSignatureFiles: ", EventSeverity.Error);
            }
            
        }

        /// <summary>
        /// Returns an empty list when no signatures are stored, and null when reading the local
        /// store fails, so callers must handle both.
        /// </summary>
        public List<Common.Models.Client.UnifiedSignatureServiceClientEMailSignature> GetConfiguredClientEmailSignaturesForService()
        {
            Logger.Instance.WriteToLogFile(string.Format("{0}{1}", "GetConfiguredClientEmailSignaturesForService: ", "Unified Signature Service Client Configured Signatures list requested."), EventSeverity.Information);

            try
            {
                // The context is disposed when the block exits, so the related languages and files
                // must be loaded eagerly before that point.
                using (var usclc = new UnifiedSignatureClientContext(UnifiedSignatureClientFileStore.Instance.ConstructClientConnectionString()))
                {
                    // Both Include calls load the language and file collections now; without them,
                    // touching those navigation properties after the context is disposed would not
                    // work.
                    var CEMail = usclc.ClientEMailSignatures.Include(cems => cems.EMailSignatureLanguage).Include(c => c.EMailSignatureFiles).ToList();

                    if (CEMail.Count == 0)
                    {
                        Logger.Instance.WriteToLogFile(string.Format("{0}{1}", "GetConfiguredClientEmailSignaturesForService: ", "No Unified Signature Service Client Configured Signatures were found."), EventSeverity.Information);
                        return new List<Common.Models.Client.UnifiedSignatureServiceClientEMailSignature>();
                    }

                    Logger.Instance.WriteToLogFile(string.Format("{0}Retreived {1} Unified Signature Service Client Configured Signatures.", "GetConfiguredClientEmailSignaturesForService: ", CEMail.Count), EventSeverity.Information);

                    // Builds a new list of the common model, one summary per stored signature.
                    return CEMail.ToUnifiedSignatureServiceClientEMailSignatures();
                }
            
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetConfiguredClientEmailSignaturesForService: ", EventSeverity.Error);
                return null;
            }
        }

        /// <summary>
        /// Same query as the service variant, but returns the local model entities directly: an
        /// empty list when none exist, null when the read fails.
        /// </summary>
        public List<LordeTro.UnifiedSignature.Client.Models.UnifiedSignatureClientEMailSignature> GetConfiguredClientEmailSignaturesForClient()
        {
            Logger.Instance.WriteToLogFile(string.Format("{0}{1}", "GetConfiguredClientEmailSignaturesForClient: ", "Unified Signature Service Client Configured Signatures list requested."), EventSeverity.Information);

            try
            {
                using (var usclc = new UnifiedSignatureClientContext(UnifiedSignatureClientFileStore.Instance.ConstructClientConnectionString()))
                {
                    var CEMail = usclc.ClientEMailSignatures.Include(cems => cems.EMailSignatureLanguage).Include(c => c.EMailSignatureFiles).ToList();

                    if (CEMail.Count == 0)
                    {
                        Logger.Instance.WriteToLogFile(string.Format("{0}{1}", "GetConfiguredClientEmailSignaturesForClient: ", "No Unified Signature Service Client Configured Signatures were found."), EventSeverity.Information);
                        return new List<LordeTro.UnifiedSignature.Client.Models.UnifiedSignatureClientEMailSignature>();
                    }

                    Logger.Instance.WriteToLogFile(string.Format("{0}Retreived {1} Unified Signature Service Client Configured Signatures.", "GetConfiguredClientEmailSignaturesForClient: ", CEMail.Count), EventSeverity.Information);

                    // The list is returned as loaded, with its language and file collections
                    // already filled in.
                    return CEMail;
                }
            

            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetConfiguredClientEmailSignaturesForClient: ", EventSeverity.Error);
                return null;
            }
        }

        /// <summary>
        /// Applies a signature to the mail client when this is an Outlook client and the signature
        /// is assigned to the user. A null argument or any exception gives Failure.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse ConfigureEMailSignature(EMailSignature eMailSignature)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0}{1}", "ConfigureEMailSignature: ", "Unified Signature Service Client EMail Signature Configuration requested."), EventSeverity.Information);
            try {
                if (eMailSignature == null) {
                    // Thrown inside the try so that a null argument also ends in a failed response
                    // and an error state instead of escaping to the caller.
                    throw new ArgumentNullException("eMailSignature");
                }
                // Reads EMailSignatureFiles.Count, so a signature whose file collection is null
                // fails here and takes the error path.
                Logger.Instance.WriteToLogFile(string.Format("{0}Staring to configure email signature {1} with GUID {2} containing {3} files on client {4}.", "ConfigureEMailSignature: ", eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureItemId, eMailSignature.EMailSignatureFiles.Count, UnifiedSignatureClient.Instance.UnifiedSignatureClientName), EventSeverity.Information);

            // The signature is handed to this machine's mail client configuration only by the
            // clients that configure Outlook here: the add-in, the browser control and the login
            // client.
            if (UnifiedSignatureClient.Instance.UnifiedSignatureClientType == UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn 
                    || UnifiedSignatureClient.Instance.UnifiedSignatureClientType == UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX 
                        || UnifiedSignatureClient.Instance.UnifiedSignatureClientType == UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient) {
            
                // Only a signature assigned to both this client and its user is applied; any other
                // signature returns Failure and reports EmailSignatureConfigurationFailed instead of being
                // written to the mail client.
                if (ShouldConfigureEmailSignatureForUser(eMailSignature))
                {

                        // The mail client configuration reports its own status to the service and
                        // gives the response.
                        return UnifiedSignatureClientFileStore.Instance.ConfigureEMailSignature(eMailSignature);

                }
                else
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}Email Signature {1} with GUID {2} was not associated to a group the user {3} was assigned to.", "ConfigureEMailSignature: ", eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureItemId, UnifiedSignatureClient.Instance.UnifiedSignatureClientWindowsIdentity.Name), EventSeverity.Information);
                        SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureConfigurationFailed);
                        return new UnifiedSignatureServiceOperationResponse(
                            UnifiedSignatureServiceOperationStatus.Failure, string.Format("{0}Email Signature {1} with GUID {2} was not associated to a group the user {3} was assigned to.", "ConfigureEMailSignature: ", eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureItemId, UnifiedSignatureClient.Instance.UnifiedSignatureClientWindowsIdentity.Name));
                }
            }
            // Reached by the client types that do not configure Outlook here and so skip the
            // apply step entirely. Each such call records NotApplicable and returns Success with
            // an empty message.
            SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.NotApplicable);

                return new UnifiedSignatureServiceOperationResponse(
                    UnifiedSignatureServiceOperationStatus.Success, "");
            }catch (Exception ex)
            {
                // Any exception, including the null-argument check, is turned into a failed
                // response carrying the exception message rather than being rethrown, and the
                // client reports EmailSignatureConfigurationFailed first so the stored status
                // matches the failure.
                SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureConfigurationFailed);
                Logger.Instance.WriteException(ex, "ConfigureEMailSignature: ", EventSeverity.Error);
                return new UnifiedSignatureServiceOperationResponse(
                    UnifiedSignatureServiceOperationStatus.Failure, ex.Message);
            }
            
        }

        /// <summary>
        /// Removes a signature from the mail client. A null argument or any exception gives
        /// Failure with the exception message.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse UnConfigureEmailSignature(EMailSignature eMailSignature)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0}{1}", "UnConfigureEmailSignature: ", "Unified Signature Service Client EMail Signature UnConfiguration requested."), EventSeverity.Information);

            try
            {
                if (eMailSignature == null)
                {

                    // Thrown inside the try so that a null argument becomes a failed response with
                    // the removal error state.
                    throw new ArgumentNullException("eMailSignature");
                }
                
            Logger.Instance.WriteToLogFile(string.Format("{0}Staring to unconfigure email signature {1} with GUID {2} containing {3} files.", "UnConfigureEmailSignature: ", eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureItemId, eMailSignature.EMailSignatureFiles.Count), EventSeverity.Information);
            // The removal is passed to the active mail client configuration for every client
            // product type; no Outlook or assignment check is made here, unlike
            // ConfigureEMailSignature.
            // The mail client configuration reports the removal status to the service itself.
            return UnifiedSignatureClientFileStore.Instance.UnConfigureEmailSignature(eMailSignature);
               }catch (Exception ex)
                {
                // Failures during removal get their own status, EmailSignatureRemovalFailed,
                // distinct from the configuration error status.
                SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureRemovalFailed);
                Logger.Instance.WriteException(ex, "UnConfigureEmailSignature: ", EventSeverity.Error);
                return new UnifiedSignatureServiceOperationResponse(
                    UnifiedSignatureServiceOperationStatus.Failure, ex.Message);
            }
        }
    }
}
