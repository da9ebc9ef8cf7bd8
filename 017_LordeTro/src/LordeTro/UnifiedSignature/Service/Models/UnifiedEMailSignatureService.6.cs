namespace LordeTro.UnifiedSignature.Service.Models {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Data.Entity;

    using LordeTro.Shared.Infrastructure;
    using LordeTro.Shared.Infrastructure.Exceptions;
    using LordeTro.Shared.Infrastructure.Framework.Encryption;

    using LordeTro.UnifiedSignature.Common.Classes;
    using LordeTro.UnifiedSignature.Common.Models.Client;
    using LordeTro.UnifiedSignature.Common.Models.Service;
    using LordeTro.UnifiedSignature.Common.Models.Status;
    using LordeTro.UnifiedSignature.Common.Utilities;

    using LordeTro.UnifiedSignature.Service.Classes;
    using LordeTro.UnifiedSignature.Service.Interfaces;

    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService {

        /// <summary>
        /// Callers are limited to forwarders and desktop applications. Every outcome comes back as
        /// a response status rather than a thrown exception.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.ExchangeOnlineServerOrForwarder)]
        [ServiceAccess(UnifiedSignatureServiceClientType.DesktopApplication)]
        public UnifiedSignatureServiceOperationResponse RemoveUnifiedSignatureServiceClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid) {
            try {
                // A deactivated connecting client is rejected before any argument check or
                // database access; the exception carries no message and is turned into an error
                // response by the catch.
                if (this.IsUnifiedSignatureServiceClientDesactivated(connectingClientGuid, LocalizationUI.GetString(LocalizationUIStringId.UnifiedSignatureServiceClientDesactivated))) {
                    throw new GenericUnifiedSignatureServiceException();

                } else {
                    // Guid.Empty stands for a missing argument and is rejected before a context is
                    // opened.
                    if (unifiedSignatureServiceClientGuid.Equals(Guid.Empty)) {
                        throw new GenericUnifiedSignatureServiceException(LocalizationUI.GetString(LocalizationUIStringId.UnifiedSignatureServiceClientArgumentIsMissing));
                    }

                    //? Logger
                    Logger.GetInstance().Log(string.Format(LocalizationLog.GetString(LocalizationLogStringId.RequestingUnifiedSignatureServiceClientRemoval), LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientClientMessage), unifiedSignatureServiceClientGuid), EventSeverity.Low);

                    using (UnifiedEMailSignatureContext uesc = new UnifiedEMailSignatureContext()) {
                        //? Logger
                        Logger.GetInstance().Log(string.Format(LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientIsValid), LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientClientMessage), unifiedSignatureServiceClientGuid), EventSeverity.MediumLow);

                        // The Include calls load the IP address and installed version rows with
                        // the client, so Remove below acts on them too; whether they are deleted
                        // or only detached depends on the model's cascade settings.
                        UnifiedSignatureServiceClient unifiedSignatureServiceClient = uesc.UnifiedSignatureServiceClient.Where(_uss => _uss.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid).Include(_uss => _uss.UnifiedSignatureServiceClientIpAddresses).Include(_uss => _uss.UnifiedSignatureServiceClientInstalledVersion).FirstOrDefault();
                        // An unknown GUID ends here, so nothing is removed or saved for it.
                        if (unifiedSignatureServiceClient == null) {
                            throw new GenericUnifiedSignatureServiceException(LocalizationUI.GetString(LocalizationUIStringId.UnifiedSignatureServiceClientDoesNotExists));
                        }

                        //? Logger
                        Logger.GetInstance().Log(string.Format(LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientExists), LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientClientMessage), unifiedSignatureServiceClient), EventSeverity.High);

                        // Remove only marks the entity as deleted in the context.
                        uesc.UnifiedSignatureServiceClient.Remove(unifiedSignatureServiceClient);

                        // Nothing is written until this call; if it throws, the catch reports
                        // DatabaseUpdateFailed and the client row stays.
                        uesc.SaveChanges();
                    }

                    //? Logger
                    Logger.GetInstance().Log(string.Format(LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientRemoved), LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientClientMessage), unifiedSignatureServiceClientGuid), EventSeverity.Low);

                    return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.ProcessCompleted);
                }

            } catch (Exception e) {
                Logger.GetInstance().LogException(e, LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientClientMessage));

                // Every failure, including a deactivated caller, an empty GUID or an unknown
                // client, is reported as DatabaseUpdateFailed with the exception message, so
                // callers cannot tell the causes apart by status alone.
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.DatabaseUpdateFailed, e.Message);
            }
        }

        /// <summary>
        /// Returns the stored status of a client. Any failure, including an unknown client, yields
        /// Undefined, so Undefined does not mean the client exists.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.DesktopApplication)]
        [ServiceAccess(UnifiedSignatureServiceClientType.ExchangeOnlineServerOrForwarder)]
        public UnifiedSignatureServiceClientStatus GetUnifiedSignatureServiceClientStatus(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid) {
            try {
                if (this.IsUnifiedSignatureServiceClientDesactivated(connectingClientGuid, LocalizationUI.GetString(LocalizationUIStringId.UnifiedSignatureServiceClientDesactivated))) {
                    throw new GenericUnifiedSignatureServiceException();

                } else {
                    if (unifiedSignatureServiceClientGuid.Equals(Guid.Empty)) {
                        throw new GenericUnifiedSignatureServiceException(LocalizationUI.GetString(LocalizationUIStringId.UnifiedSignatureServiceClientArgumentIsMissing));
                    }

                    //? Logger
                    Logger.GetInstance().Log(string.Format(LocalizationLog.GetString(LocalizationLogStringId.RequestingUnifiedSignatureServiceClientStatus), LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientClientMessage), unifiedSignatureServiceClientGuid), EventSeverity.Medium);

                    // Declared outside the using block so the status can still be read after the
                    // context is disposed; only a scalar property is read, so no lazy load on the
                    // disposed context is needed.
                    UnifiedSignatureServiceClient unifiedSignatureServiceClient;
                    using (UnifiedEMailSignatureContext uesc = new UnifiedEMailSignatureContext()) {
                        //? Logger
                        Logger.GetInstance().Log(string.Format(LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientIsValid), LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientClientMessage), unifiedSignatureServiceClientGuid), EventSeverity.MediumLow);

                        // No Include here, since only the status is read.
                        unifiedSignatureServiceClient = uesc.UnifiedSignatureServiceClient.FirstOrDefault(_uesc => _uesc.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid);
                        if (unifiedSignatureServiceClient == null) {
                            throw new GenericUnifiedSignatureServiceException(LocalizationUI.GetString(LocalizationUIStringId.UnifiedSignatureServiceClientDoesNotExists));
                        }
                    }

                    //? Logger
                    Logger.GetInstance().Log(string.Format(LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientStatusReturned), LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientClientMessage), unifiedSignatureServiceClientGuid, @unifiedSignatureServiceClient, unifiedSignatureServiceClient.UnifiedSignatureServiceClientStatus), EventSeverity.Medium);

                    return unifiedSignatureServiceClient.UnifiedSignatureServiceClientStatus;
                }

            } catch (Exception e) {
                Logger.GetInstance().LogException(e, LocalizationLog.GetString(LocalizationLogStringId.UnifiedSignatureServiceClientClientMessage));

                // The exception text is logged but not returned; the caller sees only Undefined.
                return UnifiedSignatureServiceClientStatus.Undefined;
            }
        }

    }
}
