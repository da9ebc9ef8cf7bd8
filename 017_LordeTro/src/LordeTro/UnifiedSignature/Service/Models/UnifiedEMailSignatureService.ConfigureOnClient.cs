/*
 * Sends an e-mail signature configuration request to one registered service client.
 * ConfigureEmailSignatureOnClient first checks that the caller is approved and that its arguments
 * are valid. It then requires one of two licensed modules and confirms that the target client
 * exists in the database. Only then does it pass the signature to NotifySingleClient. Any
 * exception along the way is logged and returned as a Failure response carrying the exception
 * text, so callers always get a response object instead of a service fault.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Text;
using Core;
using LordeTro.Licensing;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using System.Data.Entity;
using LordeTro.UnifiedSignature.Common.Models.Client;


namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        public UnifiedSignatureServiceOperationResponse ConfigureEmailSignatureOnClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid, EMailSignature eMailSignature)
        {
            // Every throw below is caught by the catch at the end, so the order of these checks
            // decides which error text the caller receives.
            try
            {
                //Check access
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                {
                    throw new UnauthorizedAccessException();
                }

                //Init
                if (unifiedSignatureServiceClientGuid == Guid.Empty)
                {
                    // An empty target id is rejected before any license or database work is done.
                    throw new ArgumentException(StringPool.GetString(10782));
                }
                if (eMailSignature == null)
                {
                    // This ArgumentNullException carries no parameter name, so the Failure text
                    // does not say which argument was null.
                    throw new ArgumentNullException();
                }
                // Access is granted if either licensed module allows it; the request is refused
                // only when both fail. (The module names are read from the hidden string table.)
                if (UnifiedSignatureLicenseManager.Instance.ValidateLicense(StringPool.GetString(17942), false) == false)
                {
                    // The second module is checked only when the first fails.
                    if (UnifiedSignatureLicenseManager.Instance.ValidateLicense(StringPool.GetString(17963), false) == false)
                    {
                        throw new InvalidOperationException(StringPool.GetString(17972));
                    }
                }
                
                //Get context
                using (UnifiedEMailSignatureContext context = new UnifiedEMailSignatureContext())
                {
                    //Locate the client
                    UnifiedSignatureServiceClient unifiedSignatureServiceClient = context.UnifiedSignatureServiceClients.Where(c => c.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid).Include(c => c.UnifiedSignatureServiceClientIpAddresses).Include(c => c.UnifiedSignatureServiceClientInstalledVersion).FirstOrDefault();
                    // FirstOrDefault gives null when no stored client has this id, and that case
                    // is reported as an argument error instead of a silent success.
                    if (unifiedSignatureServiceClient == null)
                    {
                        throw new ArgumentException(StringPool.GetString(11222));
                    }

                    //Notify
                    NotifySingleClient(UnifiedSignatureServiceNotificationType.EmailSignatureConfigurationRequested, unifiedSignatureServiceClientGuid, eMailSignature);
                }//Done

                // Success comes back with an empty message only when NotifySingleClient returned
                // without throwing; the context has already been disposed by this point.
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, "");
            }
            catch (Exception Exc)
            {
                //Logging
                Logger.Instance.WriteException(Exc, string.Empty);

                //Response
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, Exc.ToString());
            }
        }
    }
}
