/*
 * Approves a registered signature service client at the request of a caller that is already
 * approved. The caller is checked first. The target client record is then loaded with its IP
 * addresses and installed version, and unknown or already approved clients are rejected. The
 * record is marked approved and active and saved, and the client is notified unless its type is
 * excluded. Every exception, including the authorization check, is caught and returned as a
 * Failure response carrying the exception message rather than being thrown.
 */
using System;
using System.Data.Entity;
using System.Linq;
using System.Xml.Serialization;

using LordeTro.Shared.Infrastructure ;
using LordeTro.UnifiedSignature.Common.Classes ;
using LordeTro.UnifiedSignature.Service.Classes ;
using LordeTro.UnifiedSignature.Service.Interfaces ;
using LordeTro.UnifiedSignature.Service.Models ;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        #region -- Client services --

        /// <summary>
        /// Marks the management portal and service tester client types for access to this
        /// operation.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse ApproveUnifiedSignatureServiceClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid)
        {
            try
            {
                // The caller's own approval is checked before the target argument, so an
                // unapproved caller gets an UnauthorizedAccessException-based Failure whatever
                // target it passes.
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                    throw new UnauthorizedAccessException() ;

                // An empty target GUID is rejected before any database context is opened.
                if (unifiedSignatureServiceClientGuid == Guid.Empty)
                    throw new ArgumentOutOfRangeException("10782") ;

                Logger.Instance.WriteToLogFile(string.Format("10891", "11018", unifiedSignatureServiceClientGuid), EventSeverity.Debug) ;

                using (LordeTro.UnifiedSignature.Service.Classes.UnifiedEMailSignatureContext context = new LordeTro.UnifiedSignature.Service.Classes.UnifiedEMailSignatureContext())
                {
                    Logger.Instance.WriteToLogFile(string.Format("11095", "11018", unifiedSignatureServiceClientGuid), EventSeverity.Debug) ;

                    var items = context.UnifiedSignatureServiceClients;
                    // Loads at most one matching client and eagerly includes its IP addresses and
                    // installed version, so they can be read after the query.
                    var item = items.Where(i => i.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid)
                        .Include(i => i.UnifiedSignatureServiceClientIpAddresses)
                        .Include(i => i.UnifiedSignatureServiceClientInstalledVersion)
                        .FirstOrDefault();

                    if (item == null)
                        throw new ArgumentOutOfRangeException("11222");

                    // Approving twice is an error, so a repeated call returns Failure and leaves
                    // the stored record unchanged.
                    if (item.UnifiedSignatureServiceClientApproved)
                        throw new ArgumentOutOfRangeException("11317");

                    Logger.Instance.WriteToLogFile(string.Format("11424", "11018", item.UnifiedSignatureServiceClientIpAddresses), EventSeverity.Debug) ;

                    item.UnifiedSignatureServiceClientApproved = true;                    
                    item.UnifiedSignatureServiceClientLastState = UnifiedSignatureServiceClientState.Active;
                    // The approval is saved before the notification, so if notifying throws, the
                    // client stays approved in the database while the method still returns
                    // Failure.
                    context.SaveChanges();

                    // Transport agents (XtraBanner) and other clients get no notice, so only the
                    // remaining client types are notified.
                    if ((item.UnifiedSignatureServiceClientType != UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)
                        && (item.UnifiedSignatureServiceClientType != UnifiedSignatureServiceClientType.UnifiedSignatureOther))
                    {
                            NotifySingleClient(UnifiedSignatureServiceNotificationType.UnifiedSignatureClientApproved, unifiedSignatureServiceClientGuid, null);                            
                    }
                }

                Logger.Instance.WriteToLogFile(string.Format("11535", "11018", unifiedSignatureServiceClientGuid), EventSeverity.Debug) ;

                return new Common.Models.Status.UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, "");
            }

            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, "11018");
                
                // The success path returns an empty message, while here the exception's message
                // becomes the response text.
                return new Common.Models.Status.UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, exception.Message);
            }
        }

        #endregion

    }
}
