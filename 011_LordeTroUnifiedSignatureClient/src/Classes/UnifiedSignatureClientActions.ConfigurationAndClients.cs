/*
 * Forwards this client's configuration, status, state and client-list requests to the unified
 * signature service through ServiceClient, identifying the caller by ClientGuid. Each public
 * method first logs the request and then calls
 * UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection. All of them except
 * the two Send methods also refuse to run while ClientGuid is empty. No exception leaves these
 * methods: a failure is logged and becomes a Failure response, an Error enum value, null, or
 * nothing at all for the void senders. The configuration getter also passes its result through
 * CommaReplacer, which decodes commas in place before the caller sees them.
 */
namespace LordeTro.UnifiedSignature.Client.Classes
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using LordeTro.Shared.Infrastructure;
    using Common.Models.Client;
    using Common.Models.Configuration;
    using Common.Models.Status;
    using Signatures.Common.Classes;
    using Signatures.Common.Models;
    using LordeTro.UnifiedSignature.Client.Models;
    using LordeTro.UnifiedSignature.Common.Classes;
    #region Classes

    public sealed partial class UnifiedSignatureClientActions
    {
        #region FaultContracts

        /// <summary>
        /// Removes another client, named by the parameter, using this client's own ClientGuid as
        /// the caller. A failed check or call comes back as a Failure response, not as an
        /// exception.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse RemoveUnifiedSignatureServiceClient(Guid unifiedSignatureServiceClientGuid)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Client Block requested.", nameof(RemoveUnifiedSignatureServiceClient) + ": "),
                    EventSeverity.Information);

            try
            {
                // Validate runs before the subscription check. A failure in either one reaches the
                // catch and becomes a Failure response.
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection(nameof(RemoveUnifiedSignatureServiceClient) + ": ");

                // An empty ClientGuid means no identifier was assigned at subscription. Checking
                // it here stops a request from going out with an empty caller identity.
                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // The caller's ClientGuid goes first and the target guid second. The service's
                // response is returned as is, so a non-success status from the service reaches the
                // caller unchanged.
                return ServiceClient.RemoveUnifiedSignatureServiceClient(ClientGuid, unifiedSignatureServiceClientGuid);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, nameof(RemoveUnifiedSignatureServiceClient) + ": ");
                // ex.Message goes into the response, so a missing subscription reaches the caller
                // as the text of the exception thrown above.
                return UnifiedSignatureServiceOperationResponse
                    .Create(UnifiedSignatureServiceOperationStatus.Failure, ex.Message);
            }
        }
        #endregion

        #region During Operation

        /// <summary>
        /// Returns null on any failure, whether from validation, the subscription check, the
        /// service call or the decoding below. Callers must check for null before use.
        /// </summary>
        public UnifiedSignatureServiceConfiguration GetUnifiedSignatureServiceConfiguration()
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Configuration requested.", nameof(GetUnifiedSignatureServiceConfiguration) + ": "),
                    EventSeverity.Information);

            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection(nameof(GetUnifiedSignatureServiceConfiguration) + ": ");

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // If the service returns null, reading its dictionaries below throws. The catch then
                // turns that into a null result, just as it does for a failed call.
                UnifiedSignatureServiceConfiguration configuration = ServiceClient.GetUnifiedSignatureServiceConfiguration(ClientGuid);
                // Every default dictionary is decoded on the client, so callers always see real
                // commas rather than "&#44;".
                if (configuration.CustomDictionaryDefaultDictionary != null) CommaReplacer(configuration.CustomDictionaryDefaultDictionary);
                // Each dictionary is checked on its own. A null one is skipped, and the others are
                // still decoded.
                if (configuration.DatabaseDefaultDictionary != null) CommaReplacer(configuration.DatabaseDefaultDictionary);
                if (configuration.ActiveDirectoryDefaultDictionary != null) CommaReplacer(configuration.ActiveDirectoryDefaultDictionary);
                if (configuration.MicrosoftOnlineDefaultDictionary != null) CommaReplacer(configuration.MicrosoftOnlineDefaultDictionary);
                return configuration;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, nameof(GetUnifiedSignatureServiceConfiguration) + ": ");
                return null;
            }
        }

        /// <summary>
        /// Changes the PlaceHolderDictionaryValue objects inside the dictionary in place and
        /// returns the same instance. The caller ignores that return value and relies only on the
        /// in-place change. For example, a property holding "Smith&amp;#44; John" ends up as
        /// "Smith, John".
        /// </summary>
        private static DataSourceUserAttributes CommaReplacer(DataSourceUserAttributes dataSourceUserAttributes)
        {
            // The public property list is read once through reflection and reused for every
            // dictionary value, so reflection runs once per dictionary instead of once per entry.
            var memberInfos = typeof(PlaceHolderDictionaryValue).GetProperties();

            foreach (PlaceHolderDictionaryValue csv in dataSourceUserAttributes.Values)
            {
                foreach (PropertyInfo propertyInfo in memberInfos)
                {
                    // Only string-typed properties are read and rewritten. This keeps the string
                    // result of Replace from being assigned to a property of another type.
                    if (propertyInfo.PropertyType != typeof(string)) continue;
                    var value = propertyInfo.GetValue(csv);
                    // Null values are left alone. The Contains test means SetValue is called only
                    // when there is an encoded comma to replace.
                    if (value != null && value.ToString().Contains("&#44;"))
                    {
                        // Replace changes every occurrence, so "a&#44;b&#44;c" becomes "a,b,c" in
                        // one pass.
                        value = value.ToString().Replace("&#44;", ",");
                        propertyInfo.SetValue(csv, value);
                    }
                }
            }
            return dataSourceUserAttributes;
        }

        /// <summary>
        /// Sends a new configuration for this client. Validation errors, missing subscription and
        /// service failures all come back as a Failure response carrying the exception message.
        /// </summary>
        public UnifiedSignatureServiceOperationResponse SetUnifiedSignatureServiceConfiguration(UnifiedSignatureServiceConfiguration unifiedSignatureServiceConfiguration)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Configuration update requested.", nameof(SetUnifiedSignatureServiceConfiguration) + ": "),
                    EventSeverity.Information);

            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection(nameof(SetUnifiedSignatureServiceConfiguration) + ": ");

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // The configuration is checked locally before any service call, so a model that
                // fails IsValid never reaches the service and comes back as a Failure
                // response.
                if (!UnifiedSignatureServiceConfiguration.IsValid(unifiedSignatureServiceConfiguration))
                    throw new ArgumentException();

                // Only a configuration that passed IsValid gets this far. The service's own
                // response, success or not, is returned unchanged.
                return ServiceClient.SetUnifiedSignatureServiceConfiguration(ClientGuid, unifiedSignatureServiceConfiguration);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, nameof(SetUnifiedSignatureServiceConfiguration) + ": ");
                // The exception message is passed back inside a Failure response instead of being
                // rethrown, so callers must inspect the status.
                return UnifiedSignatureServiceOperationResponse
                    .Create(UnifiedSignatureServiceOperationStatus.Failure, ex.Message);
            }
        }

        /// <summary>
        /// Asks for the status of any client named by its guid, with this client's ClientGuid as
        /// the caller.
        /// </summary>
        public UnifiedSignatureServiceClientStatus GetUnifiedSignatureServiceClientStatus(Guid unifiedSignatureServiceClientGuid)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Client Status requested.", nameof(GetUnifiedSignatureServiceClientStatus) + ": "),
                    EventSeverity.Information);

            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection(nameof(GetUnifiedSignatureServiceClientStatus) + ": ");

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // Whatever status the service reports is returned directly. Only an exception
                // produces the Error value below.
                return ServiceClient.GetUnifiedSignatureServiceClientStatus(ClientGuid, unifiedSignatureServiceClientGuid);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, nameof(GetUnifiedSignatureServiceClientStatus) + ": ");
                // Status.Error is the failure default, and nothing is thrown to the caller.
                return UnifiedSignatureServiceClientStatus.Error;
            }
        }

        /// <summary>
        /// Asks for the state of another client. The overload below asks for this client's own
        /// state.
        /// </summary>
        public UnifiedSignatureServiceClientState GetUnifiedSignatureServiceClientState(Guid unifiedSignatureServiceClientGuid)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Client State requested.", nameof(GetUnifiedSignatureServiceClientState) + ": "),
                    EventSeverity.Information);

            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection(nameof(GetUnifiedSignatureServiceClientState) + ": ");

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                return ServiceClient.GetUnifiedSignatureServiceClientState(ClientGuid, unifiedSignatureServiceClientGuid);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, nameof(GetUnifiedSignatureServiceClientState) + ": ");
                // Error stands in for every failure, so a caller can't tell a connection problem
                // from a missing subscription here.
                return UnifiedSignatureServiceClientState.Error;
            }
        }

        /// <summary>
        /// Asks for this client's own state, with no target parameter.
        /// </summary>
        public UnifiedSignatureServiceClientState GetUnifiedSignatureServiceClientState()
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Client State requested.", nameof(GetUnifiedSignatureServiceClientState) + ": "),
                    EventSeverity.Information);

            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection(nameof(GetUnifiedSignatureServiceClientState) + ": ");

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // ClientGuid is passed as both caller and target, which makes this the self-query
                // form of the call above.
                return ServiceClient.GetUnifiedSignatureServiceClientState(ClientGuid, ClientGuid);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, nameof(GetUnifiedSignatureServiceClientState) + ": ");
                // State.Error is the failure default. It tells a failed query apart from a
                // state the service actually reported.
                return UnifiedSignatureServiceClientState.Error;
            }
        }

        /// <summary>
        /// Pushes this client's status to the service and returns nothing. Unlike the getters, it
        /// makes no empty-ClientGuid check, so the current ClientGuid value is sent whatever it
        /// holds.
        /// </summary>
        public void SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus unifiedSignatureServiceClientStatus)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Client Status Update requested.", nameof(SendUnifiedSignatureServiceClientStatus) + ": "), EventSeverity.Information);

            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection(nameof(SendUnifiedSignatureServiceClientStatus) + ": ");

                ServiceClient.SendUnifiedSignatureServiceClientStatus(ClientGuid, unifiedSignatureServiceClientStatus);
            }
            catch (Exception ex)
            {
                // The failure is logged at Critical severity and then swallowed, so the caller
                // gets no sign that the update was lost.
                Logger.Instance.WriteException(ex, nameof(SendUnifiedSignatureServiceClientStatus) + ": ", EventSeverity.Critical);
            }
        }

        /// <summary>
        /// The signature list is optional and defaults to null. It is passed through to the service
        /// unchanged, null included, together with the new state.
        /// </summary>
        public void SendUnifiedSignatureServiceClientState(UnifiedSignatureServiceClientState unifiedSignatureServiceClientState,
            List<UnifiedSignatureServiceClientEMailSignature> unifiedSignatureServiceClientEMailSignatures = null)
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Client State Update requested.", nameof(SendUnifiedSignatureServiceClientState) + ": "), EventSeverity.Information);

            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection(nameof(SendUnifiedSignatureServiceClientState) + ": ");

                // This sender also skips the empty-ClientGuid check and sends ClientGuid as it
                // stands.
                ServiceClient.SendUnifiedSignatureServiceClientState(ClientGuid, unifiedSignatureServiceClientState, unifiedSignatureServiceClientEMailSignatures);
            }
            catch (Exception ex)
            {
                // As with the status sender, the failure is logged as Critical and not rethrown,
                // so the caller can't detect it.
                Logger.Instance.WriteException(ex, nameof(SendUnifiedSignatureServiceClientState) + ": ", EventSeverity.Critical);
            }
        }

        /// <summary>
        /// Returns the client list from the service, or null after any failure. Callers must tell
        /// null apart from an empty list.
        /// </summary>
        public List<UnifiedSignatureServiceClient> GetUnifiedSignatureServiceClients()
        {
            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Client List and Client Signatures requested.", nameof(GetUnifiedSignatureServiceClients) + ": "), EventSeverity.Information);

            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection(nameof(GetUnifiedSignatureServiceClients) + ": ");

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // The list comes back exactly as the service returned it, with no decoding like
                // the one done for the configuration.
                return ServiceClient.GetUnifiedSignatureServiceClients(ClientGuid);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, nameof(GetUnifiedSignatureServiceClients) + ": ");
                return null;
            }
        }
        #endregion
    }
    #endregion
}
