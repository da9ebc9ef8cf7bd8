/*
 * Wraps calls to a remote signature service: listing and fetching email signatures, fetching
 * preloaded placeholder values for a user, fetching a signature prepared for a user, listing and
 * fetching signature languages, and adding a new signature. Every method logs the request, asks
 * the UnifiedSignatureClient singleton to validate the service connection, refuses to continue
 * while ClientGuid is Guid.Empty, checks its own arguments, and then forwards the call to
 * ServiceClient with ClientGuid as the first argument. Any exception is logged through
 * Logger.WriteException. Query methods then return null, while the add method returns a Failure
 * response. Signatures from GetEMailSignatures and GetEMailSignature are also passed to
 * RunEmailSignatureLogic, together with the caller's automaticallyConfigurePublishedSignatures
 * flag.
 */
using System;
using System.Collections.Generic;

using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Models;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;

using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Client.Models;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    public sealed partial class UnifiedSignatureClientActions
    {
        #region Public Methods

        /// <summary>
        /// Method to retrieve all Email signatures.
        /// </summary>
        /// <returns>All EMail Signatures</returns>
        public List<EMailSignature> GetEMailSignatures(Boolean automaticallyConfigurePublishedSignatures = false)
        {
            // This entry is written before the try block, so it appears even when the connection
            // check or the ClientGuid check fails.
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service EMail Signatures List requested.", "GetEMailSignatures: "), EventSeverity.Information);

            // Every failure below ends in the catch and becomes a null return. A null list
            // therefore means the call failed, while an empty list means the service returned no
            // signatures.
            try
            {
                // The connection check runs before ClientGuid is inspected. The string passed to
                // it is the same method prefix used in this method's log lines.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("GetEMailSignatures: ");

                // ClientGuid is sent with every service call in this file, so an empty value stops
                // the call before the service is contacted. The message says the value comes from
                // subscribing.
                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                Logger.Instance.WriteToLogFile(string.Format("{0}Polling All EMail Signatures.", "GetEMailSignatures: "), EventSeverity.Information);

                // If the service returns null, reading Count on the next line throws, and the
                // catch turns that into a null return.
                List<EMailSignature> eMailSignatures = ServiceClient.GetEMailSignatures(ClientGuid);
                Logger.Instance.WriteToLogFile(string.Format("{0}Retreived {1} email signatures.", "GetEMailSignatures: ", eMailSignatures.Count), EventSeverity.Information);

                //Configure each client specific signatures with the latest html content.
                foreach (EMailSignature eMailSignature in eMailSignatures)
                {
                    // Each signature is processed in list order with the caller's flag. If
                    // processing throws for any one item, the whole call returns null and the list
                    // is lost, including items already processed.
                    RunEmailSignatureLogic(eMailSignature, automaticallyConfigurePublishedSignatures);
                }

                // Returns the list the service produced, after each item has been passed to
                // RunEmailSignatureLogic.
                return eMailSignatures;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetEMailSignatures: ");
                return null;
            }
        }

        /// <summary>
        /// Method to retrieve a single Email signature.
        /// </summary>
        /// <returns>Single EMail Signature</returns>
        public EMailSignature GetEMailSignature(Guid eMailSignatureGuid, Boolean automaticallyConfigurePublishedSignatures = false)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Email Signature requested.", "GetEMailSignature: "), EventSeverity.Information);

            try
            {
                // The connection is validated first, then ClientGuid, then the signature id. A
                // client without an id reports that error even when the signature id is also
                // empty.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("GetEMailSignature: ");

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                if (eMailSignatureGuid == Guid.Empty)
                    throw new Exception("Email Signature GUID cannot be empty.");

                Logger.Instance.WriteToLogFile(string.Format("{0}Polling a single Email Signature with GUID {1}.", "GetEMailSignature: ", eMailSignatureGuid), EventSeverity.Information);

                EMailSignature eMailSignature = ServiceClient.GetEmailSignature(ClientGuid, eMailSignatureGuid);

                // A null result is logged as not found and returned as null. The caller cannot
                // tell this apart from the null returned after an exception, except by reading the
                // log.
                if (eMailSignature != null)
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}Retreived email signature with GUID {1} and Name {2}.", "GetEMailSignature: ", eMailSignature.EMailSignatureItemId, eMailSignature.EMailSignatureName), EventSeverity.Information);

                    // Only a signature that was found goes through RunEmailSignatureLogic, so a
                    // missing signature is never passed on as null.
                    RunEmailSignatureLogic(eMailSignature, automaticallyConfigurePublishedSignatures);
                }
                else
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}Email Signature with GUID {1} was not found.", "GetEMailSignature: ", eMailSignatureGuid), EventSeverity.Information);
                }

                return eMailSignature;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetEMailSignature: ");
                return null;
            }
        }

        /// <summary>
        /// Method to retrieve Email signature preloaded values for a user.
        /// </summary>
        /// <param name="eMailSignatureUsername">Email address username.</param>
        /// <returns>Dictionary collection of preloaded values.</returns>
        public Dictionary<string, PlaceHolderPreloadedValue> GetEmailSignaturePreloadedValuesForUser(string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service PreLoaded values for User requested.", "GetEmailSignaturePreloadedValuesForUser: "), EventSeverity.Information);

            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("GetEmailSignaturePreloadedValuesForUser: ");

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // IsNullOrEmpty rejects null and "", but a whitespace-only name such as " " passes
                // and is sent to the service.
                if (string.IsNullOrEmpty(eMailSignatureUsername))
                    throw new Exception("Email Signature Username cannot be null or empty.");

                Logger.Instance.WriteToLogFile(string.Format("{0}Polling user details for username {1}.", "GetEmailSignaturePreloadedValuesForUser: ", eMailSignatureUsername), EventSeverity.Information);

                // The dictionary comes back from the service unchanged, with no count logged and
                // no further processing. A null from the service reaches the caller as null.
                return ServiceClient.GetEmailSignaturePreloadedValuesForUser(ClientGuid, eMailSignatureUsername, unifiedSignatureServiceDataSourceProviderType);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetEmailSignaturePreloadedValuesForUser: ");
                return null;
            }
        }

        /// <summary>
        /// Method to retrieve a single Email Signature and Associated data for a specific email user.
        /// </summary>
        /// <param name="eMailSignatureGuid">Unique Email Signature GUID</param>
        /// <param name="eMailSignatureUsername">Email address username.</param>
        /// <param name="customDictionary">User defined custom dictionary. This will overwrite any preloaded values</param>
        /// <returns>Single Email Signature and associated data.</returns>
        public EMailSignature GetEmailSignatureForUser(Guid eMailSignatureGuid, string eMailSignatureUsername, DataSourceProviderType unifiedSignatureServiceDataSourceProviderType, Dictionary<string, string> customDictionary = null)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Email Signature for User requested.", "GetEmailSignatureForUser: "), EventSeverity.Information);

            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("GetEmailSignatureForUser: ");

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // Checks the signature id and then the username, after ClientGuid. The first
                // failing check decides which message is logged.
                if (eMailSignatureGuid == Guid.Empty)
                    throw new Exception("Email Signature GUID cannot be empty.");

                if (string.IsNullOrEmpty(eMailSignatureUsername))
                    throw new Exception("Email Signature Username cannot be null or empty.");

                Logger.Instance.WriteToLogFile(string.Format("{0}Polling a single Email Signature with GUID {1}.", "GetEmailSignatureForUser: ", eMailSignatureGuid), EventSeverity.Information);

                // The custom dictionary, which may be null by default, is passed to the service as
                // it is. Per the parameter docs, its entries take precedence over preloaded
                // values. Unlike GetEMailSignature, the result is not passed through
                // RunEmailSignatureLogic.
                EMailSignature eMailSignature = ServiceClient.GetEmailSignatureForUser(ClientGuid, eMailSignatureGuid, eMailSignatureUsername, unifiedSignatureServiceDataSourceProviderType, customDictionary);

                // As in GetEMailSignature, null is logged as not found and returned. No
                // configuration step follows, so the caller receives exactly what the service
                // produced.
                if (eMailSignature != null)
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}Retreived email signature with GUID {1} and Name {2}.", "GetEmailSignatureForUser: ", eMailSignature.EMailSignatureItemId, eMailSignature.EMailSignatureName), EventSeverity.Information);
                }
                else
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}Email Signature with GUID {1} was not found.", "GetEmailSignatureForUser: ", eMailSignatureGuid), EventSeverity.Information);
                }

                return eMailSignature;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetEmailSignatureForUser: ");
                return null;
            }
        }

        /// <summary>
        /// Method to retrieve all Email signature languages.
        /// </summary>
        /// <returns>All EMail Signature Languages</returns>        
        public List<EMailSignatureLanguage> GetEmailSignatureLanguages()
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Email Signature Languages List requested.", "GetEmailSignatureLanguages: "), EventSeverity.Information);

            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("GetEmailSignatureLanguages: ");

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                Logger.Instance.WriteToLogFile(string.Format("{0}Polling All Email Signature Languages.", "GetEmailSignatureLanguages: "), EventSeverity.Information);

                // Languages are requested with ClientGuid only, without a filter. A null result
                // makes the Count on the next line throw, which ends in a null return.
                List<EMailSignatureLanguage> eMailSignatureLanguages = ServiceClient.GetEmailSignatureLanguages(ClientGuid);
                Logger.Instance.WriteToLogFile(string.Format("{0}Retreived {1} email signature languages.", "GetEmailSignatureLanguages: ", eMailSignatureLanguages.Count), EventSeverity.Information);

                return eMailSignatureLanguages;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetEmailSignatureLanguages: ");
                return null;
            }
        }

        /// <summary>
        /// Method to retrieve an Email Signature Language
        /// </summary>
        /// <returns>Email Signature Language</returns>
        public EMailSignatureLanguage GetEmailSignatureLanguage(string emailSignatueLanguageCode)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Email Signature Language requested.", "GetEmailSignatureLanguage: "), EventSeverity.Information);

            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("GetEmailSignatureLanguage: ");

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // An empty or null code is rejected before the service is asked. Any other string,
                // including one with surrounding spaces, is forwarded as given.
                if (string.IsNullOrEmpty(emailSignatueLanguageCode))
                    throw new Exception("Email Signature Language Code cannot be null or empty.");

                Logger.Instance.WriteToLogFile(string.Format("{0}Polling a single Email Signature Language with code {1}.", "GetEmailSignatureLanguage: ", emailSignatueLanguageCode), EventSeverity.Information);

                EMailSignatureLanguage eMailSignatureLanguage = ServiceClient.GetEmailSignatureLanguage(ClientGuid, emailSignatueLanguageCode);

                if (eMailSignatureLanguage != null)
                {
                    // This line logs the code and name from the returned object, not the
                    // parameter, so it shows how the service itself spells the code.
                    Logger.Instance.WriteToLogFile(string.Format("{0}Retreived email signature language with code {1} and display name {2}.", "GetEmailSignatureLanguage: ", eMailSignatureLanguage.EMailSignatueLanguageCode, eMailSignatureLanguage.EMailSignatueLanguageName), EventSeverity.Information);
                }
                else
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}Email signature language with code {1} was not found.", "GetEmailSignatureLanguage: ", emailSignatueLanguageCode), EventSeverity.Information);
                }

                return eMailSignatureLanguage;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetEmailSignatureLanguage: ");
                return null;
            }
        }


        /// <summary>
        /// Method to add a new Email signature.
        /// </summary>
        /// <param name="eMailSignature">New Email Signature</param>
        /// <returns>Status of operation</returns>
        public UnifiedSignatureServiceOperationResponse AddNewEmailSignature(EMailSignature eMailSignature)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Email Signature Addition requested.", "AddNewEmailSignature: "), EventSeverity.Information);

            try
            {
                // The argument is validated before the connection check, unlike in the other
                // methods, so a signature that fails EMailSignature.IsValid never touches the
                // service. Any failed validation is raised as an ArgumentNullException without a
                // parameter name, even for a non-null object. The catch then reports that
                // exception's default message.
                if (!EMailSignature.IsValid(eMailSignature))
                {
                    throw (new ArgumentNullException());
                }

                // The connection and client id are checked only after the signature itself has
                // passed validation.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("AddNewEmailSignature: ");

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // The log line reads EMailSignatureFiles.Count. If that collection is null despite
                // IsValid, this line throws and the catch reports Failure before the service is
                // called.
                Logger.Instance.WriteToLogFile(string.Format("{0}Adding new email signature with GUID {1}, name {2} and {3} email signature files.", "AddNewEmailSignature: ", eMailSignature.EMailSignatureItemId, eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureFiles.Count), EventSeverity.Information);
                // The service's response is passed back as it is. A negative status from the
                // service is not logged or changed here; only exceptions produce the Failure
                // response below.
                return ServiceClient.AddNewEmailSignature(ClientGuid, eMailSignature);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "AddNewEmailSignature: ");
                // Unlike the query methods, this method never returns null. Every exception,
                // including validation and connection errors, becomes a response with Failure
                // status and the exception's message, so callers should check the status rather
                // than testing for null.
                return UnifiedSignatureServiceOperationResponse.Create(Common.Classes.UnifiedSignatureServiceOperationStatus.Failure, ex.Message);
            }
        }

        #endregion
    }
}
