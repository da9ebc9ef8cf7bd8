using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.Entity;
using System.Linq;
using Core;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        [ServiceAccess(UnifiedSignatureServiceClientType.WindowsApplication)]
        [ServiceAccess(UnifiedSignatureServiceClientType.PowershellEMailSignatureCreator)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturesServiceClientProxy)]
        public UnifiedSignatureServiceClientState GetUnifiedSignatureServiceClientState(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid)
        {
            try
            {
                // The access check runs before argument validation, so a denied caller learns
                // nothing about whether the requested id exists.
                if (!SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid, ConfigurationManager.AppSettings["UnifiedSignatureClientProxyClientGuid"]))
                {
                    throw new UnauthorizedAccessException();
                }
                // An empty Guid can never match a registered installation, so it is rejected
                // before the database is opened.
                if (unifiedSignatureServiceClientGuid == Guid.Empty)
                {
                    throw new Exception(ConfigurationManager.AppSettings["ExceptionMessage_NullObject"]);
                }

                Logger.Instance.LogMessage(string.Format(
                   ConfigurationManager.AppSettings["LogMessageText_LordeTro_Unifiedemailsignatures_GetUnifiedSignatureServiceClientState_RequestClientStateCheck"],
                   ConfigurationManager.AppSettings["LogMessageType_Debug"], unifiedSignatureServiceClientGuid), EventSeverity.Information);

                // Declared outside the using block so the entity can still be read after the
                // context is disposed; only scalar properties are read there.
                UnifiedSignatureServiceClient unifiedSignatureServiceClient;
                using (var db = new UnifiedEMailSignatureContext())
                {
                    Logger.Instance.LogMessage(string.Format(
                        ConfigurationManager.AppSettings["LogMessageText_ExecuteDatabaseQuery"],
                        ConfigurationManager.AppSettings["LogMessageType_Debug"], unifiedSignatureServiceClientGuid),
                        EventSeverity.Verbose);

                    unifiedSignatureServiceClient =
                       db.UnifiedSignatureServiceClients
                           .FirstOrDefault(a => a.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid);

                    // A missing row is thrown and turned into ServerError by the catch, so callers
                    // cannot tell "not found" from a real fault.
                    if (unifiedSignatureServiceClient == null)
                    {
                        throw new Exception(ConfigurationManager.AppSettings["ExceptionMessage_GetUnifiedSignatureServiceClientState_ClientStateNotFound"]);
                    }
                }

                Logger.Instance.LogMessage(string.Format(
                    ConfigurationManager.AppSettings["LogMessageText_LordeTro_Unifiedemailsignatures_GetUnifiedSignatureServiceClientState_ClientStateQueried"],
                    ConfigurationManager.AppSettings["LogMessageType_Debug"],
                    unifiedSignatureServiceClientGuid,
                    unifiedSignatureServiceClient.UnifiedSignatureServiceClientName,
                    unifiedSignatureServiceClient.UnifiedSignatureServiceClientState), EventSeverity.Information);

                return unifiedSignatureServiceClient.UnifiedSignatureServiceClientState;
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex, ConfigurationManager.AppSettings["LogMessageType_Debug"]);
                return UnifiedSignatureServiceClientState.ServerError;
            }
        }

        [ServiceAccess(UnifiedSignatureServiceClientType.WindowsApplication)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturesServiceClientProxy)]
        public List<UnifiedSignatureServiceClient> GetUnifiedSignatureServiceClients(Guid connectingClientGuid)
        {

            try
            {
                if (!SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid, ConfigurationManager.AppSettings["UnifiedSignatureClientProxyClientGuid"]))
                {
                    throw new UnauthorizedAccessException();
                }

                List<UnifiedSignatureServiceClient> unifiedSignatureServiceClients;
                using (var db = new UnifiedEMailSignatureContext())
                {
                    Logger.Instance.LogMessage(string.Format(
                        ConfigurationManager.AppSettings["LogMessageText_ExecuteDatabaseQuery"],
                        ConfigurationManager.AppSettings["LogMessageType_Debug"]),
                        EventSeverity.Verbose);

                    // The related collections are loaded eagerly because the context is disposed
                    // before the list is returned; lazy loading afterwards would fail once the
                    // entities are serialized.
                    unifiedSignatureServiceClients = db.UnifiedSignatureServiceClients.Include(a => a.UnifiedSignatureServiceClientEmailSignatures)
                           .Include(a => a.UnifiedSignatureServiceClientInstalledVersion).Include(a => a.UnifiedSignatureServiceClientIpAddresses)
                       .ToList();
                }

                // The empty result gets its own log message; returning a fresh list keeps it
                // non-null so it stays distinct from the error result.
                if (unifiedSignatureServiceClients.Count == 0)
                {
                    Logger.Instance.LogMessage(string.Format(
                        ConfigurationManager.AppSettings["LogMessageText_LordeTro_Unifiedemailsignatures_GetUnifiedSignatureServiceClients_ClientsNotFound"],
                        ConfigurationManager.AppSettings["LogMessageType_Debug"]), EventSeverity.Information);
                    return new List<UnifiedSignatureServiceClient>();
                }

                Logger.Instance.LogMessage(string.Format(
                        ConfigurationManager.AppSettings["LogMessageText_LordeTro_Unifiedemailsignatures_GetUnifiedSignatureServiceClients_ClientsQueried"],
                        ConfigurationManager.AppSettings["LogMessageType_Debug"],
                        unifiedSignatureServiceClients.Count), EventSeverity.Information);


                return unifiedSignatureServiceClients;
            }
            catch (Exception ex)
            {
                Logger.Instance.LogException(ex, ConfigurationManager.AppSettings["LogMessageType_Debug"]);
                // Null is the only failure signal here, so callers must check for it before using
                // the list.
                return null;
            }
        }
    }
}
