namespace LordeTro.UnifiedSignature.Client.Classes
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using LordeTro.Shared.Business.Logger.Classes;
    using LordeTro.Shared.Business.Logger.Helpers;
    using LordeTro.Shared.Infrastructure;
    using Common.Exceptions;
    using Common.Helpers;
    using Common.Models.Client;
    using Common.Models.Configuration;
    using Common.Models.Status;
    using Common.Services.Contracts;
    using Signatures.Common.Classes;
    using Signatures.Common.Models;
    using LordeTro.UnifiedSignature.Common.Classes;
    #region Classes

    public sealed partial class UnifiedSignatureClientActions
    {
        #region FaultContracts

        public UnifiedSignatureServiceOperationResponse RemoveUnifiedSignatureServiceClient(Guid unifiedSignatureServiceClientGuid)
        {
            // The request is logged before the try block, so it is recorded even when the call
            // fails.
            _log.LogEvent(GetType().FullName,
                string.Format("{0} Unified Signature Service Client Block requested.", nameof(RemoveUnifiedSignatureServiceClient) + ": "),
                    EventSeverity.Standard);

            try
            {
                // Validate runs before the subscription check. A failure in either one reaches the
                // catch and becomes a Fault response.
                Validate(nameof(RemoveUnifiedSignatureServiceClient) + ": ");

                // A client that has not subscribed has no ClientId yet, and every service call
                // needs it to identify the caller.
                if (_sender?.Client == null || _sender.Client.ClientId == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // The caller's own ClientId goes first and the client to remove goes second, so
                // the service can tell who asked for the removal.
                return _sender.Client.RemoveUnifiedSignatureServiceClient(_sender.Client.ClientId, unifiedSignatureServiceClientGuid);
            }
            catch (Exception ex)
            {
                _log.LogException(GetType().FullName, ex, nameof(RemoveUnifiedSignatureServiceClient) + ": ");
                return UnifiedSignatureServiceOperationHelper<UnifiedSignatureServiceOperationResponse>
                    .Build(UnifiedSignatureServiceOperationStatus.Fault, ex.Message);
            }
        }
        #endregion

        #region During Operation

        public UnifiedSignatureServiceConfiguration GetUnifiedSignatureServiceConfiguration()
        {
            _log.LogEvent(GetType().FullName,
                string.Format("{0} Unified Signature Service Configuration requested.", nameof(GetUnifiedSignatureServiceConfiguration) + ": "),
                    EventSeverity.Standard);

            try
            {
                Validate(nameof(GetUnifiedSignatureServiceConfiguration) + ": ");

                if (_sender?.Client == null || _sender.Client.ClientId == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // If the service returns null, the CommaReplacer calls below throw. The catch then
                // turns that into a null result, just as it does for a failed call.
                UnifiedSignatureServiceConfiguration configuration = _sender.Client.GetUnifiedSignatureServiceConfiguration(_sender.Client.ClientId);
                // All three collections are decoded on the client, so callers always see real
                // commas rather than "&#44;".
                CommaReplacer(configuration.DataSourceUserAttributes);
                CommaReplacer(configuration.PlaceHolders);
                CommaReplacer(configuration.LogosAndStickers);
                return configuration;
            }
            catch (Exception ex)
            {
                _log.LogException(GetType().FullName, ex, nameof(GetUnifiedSignatureServiceConfiguration) + ": ");
                // Null is the failure default, so callers must check for it before using the
                // configuration.
                return null;
            }
        }

        /// <summary>
        /// Decodes the HTML numeric entity "&amp;#44;" back to a comma in every string property of
        /// each value, for example "Smith&amp;#44; John" becomes "Smith, John". The values are
        /// changed in place, so callers can ignore the returned reference. A null collection, or a
        /// null entry in Values, throws here.
        /// </summary>
        private static DataSourceUserAttributes CommaReplacer(DataSourceUserAttributes dataSourceUserAttributes)
        {
            var memberInfos = typeof(PlaceHolderDictionaryValue).GetProperties();

            foreach (PlaceHolderDictionaryValue csv in dataSourceUserAttributes.Values)
            {
                foreach (PropertyInfo propertyInfo in memberInfos)
                {
                    // Only string properties can hold the encoded comma, so other property types
                    // are skipped.
                    if (propertyInfo.PropertyType != typeof(string)) continue;
                    var value = propertyInfo.GetValue(csv);
                    // Null values are left as they are, and the setter runs only when there is
                    // something to replace.
                    if (value != null && value.ToString().Contains("&#44;"))
                    {
                        value = value.ToString().Replace("&#44;", ",");
                        propertyInfo.SetValue(csv, value);
                    }
                }
            }
            return dataSourceUserAttributes;
        }

        public UnifiedSignatureServiceOperationResponse SetUnifiedSignatureServiceConfiguration(UnifiedSignatureServiceConfiguration unifiedSignatureServiceConfiguration)
        {
            _log.LogEvent(GetType().FullName,
                string.Format("{0} Unified Signature Service Configuration update requested.", nameof(SetUnifiedSignatureServiceConfiguration) + ": "),
                    EventSeverity.Standard);

            try
            {
                Validate(nameof(SetUnifiedSignatureServiceConfiguration) + ": ");

                if (_sender?.Client == null || _sender.Client.ClientId == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // The configuration is checked locally before any service call, so a model that
                // fails ObjectValidator never reaches the service and comes back as a Fault
                // response.
                if (!ObjectValidator.Validate(unifiedSignatureServiceConfiguration))
                    throw UnifiedSignatureServiceExceptionHelper.Build();

                return _sender.Client.SetUnifiedSignatureServiceConfiguration(_sender.Client.ClientId, unifiedSignatureServiceConfiguration);
            }
            catch (Exception ex)
            {
                _log.LogException(GetType().FullName, ex, nameof(SetUnifiedSignatureServiceConfiguration) + ": ");
                // The exception message is passed back inside a Fault response instead of being
                // rethrown, so callers must inspect the status.
                return UnifiedSignatureServiceOperationHelper<UnifiedSignatureServiceOperationResponse>
                    .Build(UnifiedSignatureServiceOperationStatus.Fault, ex.Message);
            }
        }

        public UnifiedSignatureServiceClientStatus GetUnifiedSignatureServiceClientStatus(Guid unifiedSignatureServiceClientGuid)
        {
            _log.LogEvent(GetType().FullName,
                string.Format("{0} Unified Signature Service Client Status requested.", nameof(GetUnifiedSignatureServiceClientStatus) + ": "),
                    EventSeverity.Standard);

            try
            {
                Validate(nameof(GetUnifiedSignatureServiceClientStatus) + ": ");

                if (_sender?.Client == null || _sender.Client.ClientId == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                return _sender.Client.GetUnifiedSignatureServiceClientStatus(_sender.Client.ClientId, unifiedSignatureServiceClientGuid);
            }
            catch (Exception ex)
            {
                _log.LogException(GetType().FullName, ex, nameof(GetUnifiedSignatureServiceClientStatus) + ": ");
                // Status.Fault is the failure default, and nothing is thrown to the caller.
                return UnifiedSignatureServiceClientStatus.Fault;
            }
        }

        public UnifiedSignatureServiceClientState GetUnifiedSignatureServiceClientState(Guid unifiedSignatureServiceClientGuid)
        {
            _log.LogEvent(GetType().FullName,
                string.Format("{0} Unified Signature Service Client State requested.", nameof(GetUnifiedSignatureServiceClientState) + ": "),
                    EventSeverity.Standard);

            try
            {
                Validate(nameof(GetUnifiedSignatureServiceClientState) + ": ");

                if (_sender?.Client == null || _sender.Client.ClientId == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                return _sender.Client.GetUnifiedSignatureServiceClientState(_sender.Client.ClientId, unifiedSignatureServiceClientGuid);
            }
            catch (Exception ex)
            {
                _log.LogException(GetType().FullName, ex, nameof(GetUnifiedSignatureServiceClientState) + ": ");
                return UnifiedSignatureServiceClientState.Exception;
            }
        }

        public UnifiedSignatureServiceClientState GetUnifiedSignatureServiceClientState()
        {
            _log.LogEvent(GetType().FullName,
                string.Format("{0} Unified Signature Service Client State requested.", nameof(GetUnifiedSignatureServiceClientState) + ": "),
                    EventSeverity.Standard);

            try
            {
                Validate(nameof(GetUnifiedSignatureServiceClientState) + ": ");

                if (_sender?.Client == null || _sender.Client.ClientId == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // The client's own id is passed both as the caller and as the target, so this
                // overload asks for this client's own state.
                return _sender.Client.GetUnifiedSignatureServiceClientState(_sender.Client.ClientId, _sender.Client.ClientId);
            }
            catch (Exception ex)
            {
                _log.LogException(GetType().FullName, ex, nameof(GetUnifiedSignatureServiceClientState) + ": ");
                // State.Exception is the failure default. It tells a failed query apart from a
                // state the service actually reported.
                return UnifiedSignatureServiceClientState.Exception;
            }
        }

        public void SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus unifiedSignatureServiceClientStatus)
        {
            _log.LogEvent(GetType().FullName,
                string.Format("{0} Unified Signature Service Client Status Update requested.", nameof(SendUnifiedSignatureServiceClientStatus) + ": "), EventSeverity.Standard);

            try
            {
                // Unlike the query methods, this has no subscription check. A missing sender or
                // client shows up as an exception in the catch below.
                Validate(nameof(SendUnifiedSignatureServiceClientStatus) + ": ");

                _sender.Client.SendUnifiedSignatureServiceClientStatus(_sender.Client.ClientId, unifiedSignatureServiceClientStatus);
            }
            catch (Exception ex)
            {
                // Nothing is returned, so the failure is logged as Critical. That log entry is the
                // only trace of a status update that did not arrive.
                _log.LogException(GetType().FullName, ex, nameof(SendUnifiedSignatureServiceClientStatus) + ": ", EventSeverity.Critical);
            }
        }

        public void SendUnifiedSignatureServiceClientState(UnifiedSignatureServiceClientState unifiedSignatureServiceClientState,
            List<UnifiedSignatureServiceClientEMailSignature> unifiedSignatureServiceClientEMailSignatures = null)
        {
            _log.LogEvent(GetType().FullName,
                string.Format("{0} Unified Signature Service Client State Update requested.", nameof(SendUnifiedSignatureServiceClientState) + ": "), EventSeverity.Standard);

            try
            {
                Validate(nameof(SendUnifiedSignatureServiceClientState) + ": ");

                _sender.Client.SendUnifiedSignatureServiceClientState(_sender.Client.ClientId, unifiedSignatureServiceClientState, unifiedSignatureServiceClientEMailSignatures);
            }
            catch (Exception ex)
            {
                // Logged as Critical for the same reason as the status update: the caller gets no
                // result to check.
                _log.LogException(GetType().FullName, ex, nameof(SendUnifiedSignatureServiceClientState) + ": ", EventSeverity.Critical);
            }
        }

        public List<UnifiedSignatureServiceClient> GetUnifiedSignatureServiceClients()
        {
            _log.LogEvent(GetType().FullName,
                string.Format("{0} Unified Signature Service Client List and Client Signatures requested.", nameof(GetUnifiedSignatureServiceClients) + ": "), EventSeverity.Standard);

            try
            {
                Validate(nameof(GetUnifiedSignatureServiceClients) + ": ");

                if (_sender?.Client == null || _sender.Client.ClientId == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // The service is expected to return each client together with its signatures. Null
                // is returned only on failure.
                return _sender.Client.GetUnifiedSignatureServiceClients(_sender.Client.ClientId);
            }
            catch (Exception ex)
            {
                _log.LogException(GetType().FullName, ex, nameof(GetUnifiedSignatureServiceClients) + ": ");
                // Null means the call failed. An empty list would mean the service reported no
                // clients.
                return null;
            }
        }
        #endregion
    }
    #endregion
}
