using System;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Core;
using LordeTro.Shared.Infrastructure;
using LordeTro.Signatures.Common.Models.Common;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.Exceptions;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using System.Data.Entity;
using LordeTro.UnifiedSignature.Common.Models.Client;


namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        /// <summary>
        /// Only callers whose type is listed in a ServiceAccess attribute on this method should get
        /// past the attribute check further down, so adding or removing a client type here changes
        /// who may call it.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.eMailDeploymentService)]
        [ServiceAccess(UnifiedSignatureServiceClientType.agentProxyRegDllReg)]
        public UnifiedSignatureServiceOperationResponse ConfigureEmailSignatureOnClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid, EMailSignature eMailSignature)
        {
            // Every failure, including the access and argument checks, is caught below and
            // returned as a failed response carrying the exception text, so callers never receive
            // a fault from this operation.
            try
            {
                //Check access
                if (!SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid, StringPool.GetString(21299)))
                {
                    // Caller access is checked before any argument, so an unauthorised caller
                    // learns nothing about whether its input was valid.
                    throw new UnauthorizedAccessException();
                }

                //Init
                if (unifiedSignatureServiceClientGuid == Guid.Empty)
                {
                    throw new ClientException(StringPool.GetString(10782));
                }
                // A null signature is rejected here because the logging and notification below
                // call ToString and GetHashCode on it.
                if (eMailSignature == null)
                {
                    throw new ArgumentNullException();
                }
                // Access is granted if either attribute check passes; the request is refused only
                // when both fail.
                if (ServiceAccessAttributeChecker.IsAccessGranted(this, StringPool.GetString(17942)) == false)
                {
                    if (ServiceAccessAttributeChecker.IsAccessGranted(this, StringPool.GetString(17963)) == false)
                    {
                        throw new ClientException(StringPool.GetString(17972));
                    }
                }

                //Logs
                Logger logger = LoggerFactory.CreateLogger();

                //Logging
                logger.WriteAsync(string.Format(StringPool.GetString(21362), new object[] { StringPool.GetString(21582), eMailSignature.ToString(), eMailSignature.GetHashCode(), unifiedSignatureServiceClientGuid }), EventSeverity.Information);
                
                //Get context
                using (UnifiedEMailSignatureContext context = new UnifiedEMailSignatureContext())
                {
                    //Logging
                    LoggerFactory.CreateLogger().WriteAsync(string.Format(StringPool.GetString(11095), StringPool.GetString(21582), unifiedSignatureServiceClientGuid), EventSeverity.Verbose);

                    //Locate the client
                    UnifiedSignatureServiceClient unifiedSignatureServiceClient = context.UnifiedSignatureServiceClients.Where(c => c.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid).Include(c => c.UnifiedSignatureServiceClientIpAddresses).Include(c => c.UnifiedSignatureServiceClientInstalledVersion).FirstOrDefault();
                    // An unknown client GUID ends the call before any notification is sent.
                    if (unifiedSignatureServiceClient == null)
                    {
                        throw new ClientException(StringPool.GetString(11222));
                    }

                    //Logging
                    LoggerFactory.CreateLogger().WriteAsync(string.Format(StringPool.GetString(21649), StringPool.GetString(21582), unifiedSignatureServiceClient.ToString(), eMailSignature.ToString(), eMailSignature.GetHashCode()), EventSeverity.Information);

                    //Notify
                    NotifySingleClient(UnifiedSignatureServiceNotificationType.configureEmailSignatureOnClient, unifiedSignatureServiceClientGuid, eMailSignature);

                    //Logging
                    LoggerFactory.CreateLogger().WriteAsync(string.Format(StringPool.GetString(21941), StringPool.GetString(21582), unifiedSignatureServiceClient.ToString(), eMailSignature.ToString(), eMailSignature.GetHashCode()), EventSeverity.Information);
                }//Done

                // Success is reported once NotifySingleClient returns without throwing.
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.success, "");
            }
            catch (Exception Exc)
            {
                //Logging
                LoggerFactory.CreateLogger().SaveExceptionAsync(Exc, StringPool.GetString(21582));

                //Response
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.failed, Exc.ToString());
            }
        }
    }
}
