using System;
using System.Collections.Generic;
using System.ServiceModel;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Interfaces;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Interfaces;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Properties;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        public Boolean TestState()
        {
            // The health result comes only from GlobalFunctions.
            return GlobalFunctions.TestState();
        }

        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        public void WarmUp()
        {
            // WarmUp never throws to the client. Failures are logged as fatal, and the call still
            // completes normally.
            try
            {
                GlobalFunctions.WarmUp();
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Empty, EventSeverity.Critical);
            }
        }

        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        public Dictionary<String, DataSourceUserAttributes> GetAllUsers(Guid connectedClientGuid, Guid siteId)
        {
            // The provider kind is the one configured for the calling client (refused clients get
            // Invalid). siteId would choose a site's data source record; this service keeps one
            // data source, so it is not used.
            var type = GetConfiguredDataSourceProviderType(connectedClientGuid);

            IDataSourceProvider provider;
            switch (type)
            {
                case DataSourceProviderType.ActiveDirectoryPreloaded:
                case DataSourceProviderType.ActiveDirectory:
                    provider = new ActiveDirectoryDataSourceProvider(Settings.Default.ActiveDirectoryDomainName, Settings.Default.ActiveDirectoryDomainDn, Settings.Default.ActiveDirectoryServerFqdn, Settings.Default.ActiveDirectoryLdapPort, Settings.Default.ActiveDirectoryUseSsl, Settings.Default.ActiveDirectoryDefaultDictionary);
                    break;
                case DataSourceProviderType.MicrosoftOnlinePreloaded:
                case DataSourceProviderType.MicrosoftOnline:
                    provider = new MicrosoftOnlineDataSourceProvider(true, Settings.Default.MicrosoftOnlineDefaultDictionary);
                    break;
                // Any type not listed, including ones added later, falls back to the database
                // provider.
                default:
                    provider = new DatabaseDataSourceProvider(Settings.Default.DatabaseConnectionString, Settings.Default.DatabaseUserExistsCommand, Settings.Default.DatabaseUserExpiredCommand, Settings.Default.DatabaseUserLockedCommand, Settings.Default.DatabaseUserDisabledCommand, Settings.Default.DatabaseGetPropertyCommand, Settings.Default.DatabaseDefaultDictionary);
                    break;
            }

            // The result is keyed by the user's primary key attribute; how duplicate keys are
            // handled depends on the provider.
            provider.Connect(Settings.Default.DataSourceUser, Settings.Default.DataSourcePassword);
            return provider.GetAllUsers();
        }

        private void BroadcastNotification(Boolean doTry, UnifiedSignatureServiceNotificationType unifiedSignatureServiceNotificationType, EMailSignatureItem eMailSignatureItem)
        {
            // Null (unknown) stays the value when doTry is true or the callback lookup fails.
            // With null, the client-type filter below lets every kind through.
            UnifiedSignatureServiceClientType? connectedClientManagerType = null;
            if (!doTry)
            {
                // Outside a duplex call, OperationContext.Current or its callback channel may be
                // unavailable. That failure is only logged here, so the broadcast continues with
                // null.
                try
                {
                    // The caller's client kind comes from its own callback channel, so this works
                    // only inside a duplex operation.
                    var callerCallback = OperationContext.Current.GetCallbackChannel<IUnifiedSignatureServiceCallback>();
                    connectedClientManagerType = ClientInformations.Find(client => client.UnifiedSignatureServiceClientInformationCallback == callerCallback)?.UnifiedSignatureServiceClientInformationClientType;
                }
                catch (Exception exception)
                {
                    Logger.Instance.WriteException(exception, "BroadcastNotification: ", EventSeverity.Debug);
                }
            }

            // This logs the current client list before the recipients are chosen, so the log shows
            // the set that was checked.
            LogClientChanges();

            // ClientInformations is walked in stored order. That order decides the order in which
            // qualifying clients are notified.
            foreach (var callbackClientInformation in ClientInformations)
            {
                var callbackChannel = callbackClientInformation.UnifiedSignatureServiceClientInformationCallback;
                // A client qualifies only if its channel is open. When the caller's kind is known
                // and doTry is false, clients of the caller's kind are also skipped.
                if (((ICommunicationObject) callbackChannel).State == CommunicationState.Opened && (doTry || connectedClientManagerType == null || callbackClientInformation.UnifiedSignatureServiceClientInformationClientType != connectedClientManagerType))
                {
                    callbackChannel.NotifyUpdate(unifiedSignatureServiceNotificationType, eMailSignatureItem);
                    Logger.Instance.WriteToLogFile(String.Format("BroadcastNotification: {0} sent to {1} {2}.", unifiedSignatureServiceNotificationType, callbackClientInformation.UnifiedSignatureServiceClientInformationClientType, callbackClientInformation.UnifiedSignatureServiceClientInformationId), EventSeverity.Information);
                    // The loop goes on after a qualifying client, so clients later in
                    // ClientInformations are also reached in this call.
                }
            }
        }

        /// <summary>
        /// This targets exactly one client by Guid. Unlike BroadcastNotification, it does not check
        /// AutoConnect or client kind.
        /// </summary>
        private void NotifySingleClient(UnifiedSignatureServiceNotificationType unifiedSignatureServiceNotificationType, Guid usedServiceClientGuid, EMailSignatureItem eMailSignatureItem)
        {
            LogClientChanges();

            var unifiedSignatureServiceClientInformation = ClientInformations.Find(delegate (UnifiedSignatureServiceClientInformation clientInformation) { return clientInformation.UnifiedSignatureServiceClientInformationId == usedServiceClientGuid; });
            // An unregistered Guid throws here, before any channel is touched. The caller has to
            // handle this for clients that have already gone away.
            if (unifiedSignatureServiceClientInformation == null) throw new ArgumentNullException(nameof(usedServiceClientGuid), "The client is not connected.");

            var callbackChannel = unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationCallback;
            // A channel that is not open is skipped without an error. The notification is then
            // dropped for this client.
            if (((ICommunicationObject) callbackChannel).State == CommunicationState.Opened)
            {
                callbackChannel.NotifyUpdate(unifiedSignatureServiceNotificationType, eMailSignatureItem);
                Logger.Instance.WriteToLogFile(String.Format("NotifySingleClient: {0} sent to {1} {2}.", unifiedSignatureServiceNotificationType, unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationClientType, unifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationId), EventSeverity.Information);
            }
        }
    }
}
