using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using Core;
using LordeTro.Exceptions;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Classes;
using LordeTro.Signatures.Common.Extensions;
using LordeTro.Signatures.Common.Interfaces;
using LordeTro.Signatures.Providers.ActiveDirectory;
using LordeTro.Signatures.Providers.Database;
using LordeTro.Signatures.Providers.Exchange;
using LordeTro.Signatures.Providers.Microsoft365;
using LordeTro.Signatures.Providers.Office365;
using LordeTro.Signatures.Providers.OpenDirectory;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Enums;
using LordeTro.UnifiedSignature.Common.Interfaces;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Queries;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        [ServiceAccess(UnifiedSignatureServiceClientType.DesignerTestWizard)]
        [ServiceAccess(UnifiedSignatureServiceClientType.DirectReply)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Launcher)]
        [ServiceAccess(UnifiedSignatureServiceClientType.LegacyTestWizard)]
        [ServiceAccess(UnifiedSignatureServiceClientType.LegacyVsto)]
        [ServiceAccess(UnifiedSignatureServiceClientType.ManagementStudio)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook2013Web)]
        [ServiceAccess(UnifiedSignatureServiceClientType.VstoAddIn)]
        public Boolean TestState()
        {
            Logger.Info(String.Format(StringPool.GetString(25247), StringPool.GetString(25278)), (EventSeverity) ConstantPool.ReadInt32(2624));

            // The health result comes only from SignatureServiceHelper. The log call above does
            // not affect it.
            return SignatureServiceHelper.IsServiceHealthy();
        }

        [ServiceAccess(UnifiedSignatureServiceClientType.DesignerTestWizard)]
        [ServiceAccess(UnifiedSignatureServiceClientType.DirectReply)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Launcher)]
        [ServiceAccess(UnifiedSignatureServiceClientType.LegacyTestWizard)]
        [ServiceAccess(UnifiedSignatureServiceClientType.LegacyVsto)]
        [ServiceAccess(UnifiedSignatureServiceClientType.ManagementStudio)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook2013Web)]
        [ServiceAccess(UnifiedSignatureServiceClientType.VstoAddIn)]
        public void WarmUp()
        {
            // WarmUp never throws to the client. Failures are logged as fatal, and the call still
            // completes normally.
            try
            {
                Logger.Info(String.Format(StringPool.GetString(25247), StringPool.GetString(25301)), (EventSeverity) ConstantPool.ReadInt32(2628));
                SignatureServiceHelper.LogSignatureLanguages();
            }
            catch (Exception exception)
            {
                Logger.Fatal(exception, StringPool.GetString(25301));
            }
        }

        [ServiceAccess(UnifiedSignatureServiceClientType.VstoAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.Outlook2013Web)]
        public Dictionary<String, DataSourceUserAttributes> GetAllUsers(Guid connectedClientGuid, Guid siteId)
        {
            // The provider kind depends on the calling client's Guid. siteId only chooses which
            // data source record the directory providers are built from.
            var type = SignatureManager.GetProviderType(this, connectedClientGuid);
            var dataSourceInformation = DataSourceInformationManager.GetById(siteId);

            IDataSourceProvider provider;
            switch (type)
            {
                case DataSourceProviderType.ActiveDirectoryLegacy:
                case DataSourceProviderType.ActiveDirectory:
                    provider = new ActiveDirectoryProvider(dataSourceInformation, new ActiveDirectoryProviderSettings(), new ManageableCollectionQuery());
                    break;
                case DataSourceProviderType.Microsoft365Legacy:
                case DataSourceProviderType.Microsoft365:
                    provider = new Microsoft365Provider(dataSourceInformation, new Microsoft365ProviderSettings(), new ManageableCollectionQuery());
                    break;
                case DataSourceProviderType.Office365Legacy:
                case DataSourceProviderType.Office365:
                    // The Office 365 and Exchange providers get no dataSourceInformation. They
                    // work through the service instance and the client Guid instead.
                    provider = new Office365Provider(false, this, connectedClientGuid);
                    break;
                case DataSourceProviderType.OpenDirectoryLegacy:
                case DataSourceProviderType.OpenDirectory:
                    provider = new OpenDirectoryProvider(dataSourceInformation, new OpenDirectoryProviderSettings(), new ManageableCollectionQuery());
                    break;
                case DataSourceProviderType.ExchangeLegacy:
                case DataSourceProviderType.Exchange:
                    provider = new ExchangeProvider(new BackgroundBatchProcessor(Logger, this, connectedClientGuid));
                    break;
                // Any type not listed, including ones added later, falls back to the database
                // provider.
                default:
                    provider = new DatabaseProvider(new BackgroundBatchProcessor(Logger, this, connectedClientGuid));
                    break;
            }

            // Every switch branch assigns a provider, so this only guards against a constructor
            // returning null.
            Guard.Assert(provider != null);

            // The result is keyed by String. How duplicate keys from a provider are handled
            // depends on the converter.
            return ConvertingDispatcher.DataSourceUserAttributesConverter.Convert(provider);
        }

        private void BroadcastNotification(Boolean doTry, UnifiedSignatureServiceNotificationType unifiedSignatureServiceNotificationType, EMailSignatureItem eMailSignatureItem)
        {
            // Unknown stays the value when doTry is true or the callback lookup fails. With
            // Unknown, the client-type filter below lets every kind through.
            var connectedClientManagerType = UnifiedSignatureServiceClientType.Unknown;
            if (!doTry)
            {
                // Outside a duplex call, OperationContext.Current or its callback channel may be
                // unavailable. That failure is only logged here, so the broadcast continues with
                // Unknown.
                try
                {
                    // The caller's client kind comes from its own callback channel, so this works
                    // only inside a duplex operation.
                    connectedClientManagerType = OperationContext.Current.GetCallbackChannel<IUnifiedSignatureServiceCallback>().ClientType;
                }
                catch (Exception exception)
                {
                    Logger.Info(String.Format(StringPool.GetString(25318), StringPool.GetString(25331), exception.Message), (EventSeverity) ConstantPool.ReadInt32(2644));
                }
            }

            // This logs the current client list before the recipients are chosen, so the log shows
            // the set that was checked.
            LogClientChanges();

            Logger.Info(String.Format(StringPool.GetString(25354), StringPool.GetString(25331)), (EventSeverity) ConstantPool.ReadInt32(2648));

            // ClientInformations is walked in stored order. That order decides which qualifying
            // client is notified.
            foreach (var callbackClientInformation in ClientInformations)
            {
                Logger.Info(String.Format(StringPool.GetString(25437), StringPool.GetString(25331), callbackClientInformation.ClientType, callbackClientInformation.Guid), (EventSeverity) ConstantPool.ReadInt32(2652));
                var callbackChannel = callbackClientInformation.GetCallbackChannel();
                // A client qualifies only if its channel is open and it has AutoConnect set. When
                // the caller's kind is known and doTry is false, clients of the caller's kind are
                // also skipped.
                if (((ICommunicationObject) callbackChannel).State == CommunicationState.Opened && callbackClientInformation.AutoConnect && (doTry || connectedClientManagerType == UnifiedSignatureServiceClientType.Unknown || callbackChannel.ClientType != connectedClientManagerType))
                {
                    callbackChannel.UnifiedSignatureServiceNotificationCallback(unifiedSignatureServiceNotificationType, eMailSignatureItem);
                    Logger.Info(String.Format(StringPool.GetString(25542), StringPool.GetString(25331), unifiedSignatureServiceNotificationType, callbackClientInformation.ClientType, callbackClientInformation.Guid), (EventSeverity) ConstantPool.ReadInt32(2684));
                    // The loop stops at the first client that qualifies, so clients later in
                    // ClientInformations are not reached in this call.
                    return;
                }
                else
                {
                    Logger.Info(String.Format(StringPool.GetString(25633), StringPool.GetString(25331), callbackClientInformation.ClientType, callbackClientInformation.Guid), (EventSeverity) ConstantPool.ReadInt32(2688));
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

            Logger.Info(String.Format(StringPool.GetString(25881), StringPool.GetString(25974), usedServiceClientGuid), (EventSeverity) ConstantPool.ReadInt32(2692));

            var unifiedSignatureServiceClientInformation = ClientInformations.Find(delegate (UnifiedSignatureServiceClientInformation clientInformation) { return clientInformation.Guid == usedServiceClientGuid; });
            // An unregistered Guid throws here, before any channel is touched. The caller has to
            // handle this for clients that have already gone away.
            if (unifiedSignatureServiceClientInformation == null) throw new ArgumentNullException(StringPool.GetString(25997));

            Logger.Info(String.Format(StringPool.GetString(26102), StringPool.GetString(25974), unifiedSignatureServiceClientInformation.ClientType, unifiedSignatureServiceClientInformation.Guid), (EventSeverity) ConstantPool.ReadInt32(2696));

            var callbackChannel = unifiedSignatureServiceClientInformation.GetCallbackChannel();
            // A channel that is not open is skipped without an error. The notification is then
            // dropped for this client.
            if (((ICommunicationObject) callbackChannel).State == CommunicationState.Opened)
            {
                callbackChannel.UnifiedSignatureServiceNotificationCallback(unifiedSignatureServiceNotificationType, eMailSignatureItem);
                Logger.Info(String.Format(StringPool.GetString(26242), StringPool.GetString(25974), unifiedSignatureServiceNotificationType, unifiedSignatureServiceClientInformation.ClientType, unifiedSignatureServiceClientInformation.Guid), (EventSeverity) ConstantPool.ReadInt32(2724));
            }

            Logger.Info(String.Format(StringPool.GetString(25633), StringPool.GetString(25974), unifiedSignatureServiceClientInformation.ClientType, unifiedSignatureServiceClientInformation.Guid), (EventSeverity) ConstantPool.ReadInt32(2728));
        }
    }
}
