using System;
using System.Data.Entity;
using System.Linq;
using System.Xml.Serialization;

using Core ;
using LordeTro.Shared.Infrastructure ;
using LordeTro.UnifiedSignature.Common.Classes ;
using LordeTro.UnifiedSignature.Common.Data ;
using LordeTro.UnifiedSignature.Common.Models.Log ;
using LordeTro.UnifiedSignature.Service.Classes ;
using LordeTro.UnifiedSignature.Service.Interfaces ;
using LordeTro.UnifiedSignature.Service.Models ;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        #region -- Client services --

        [ServiceAccess(UnifiedSignatureServiceClientType.SlaveInventoryAgent)]
        [ServiceAccess(UnifiedSignatureServiceClientType.SlaveOutlookAgent)]
        public LordeTro.UnifiedSignature.Common.Models.Status.UnifiedSignatureServiceOperationResponse ApproveUnifiedSignatureServiceClient(Guid connectingClientGuid, Guid unifiedSignatureServiceClientGuid)
        {
            try
            {
                // The access check runs first so an unauthorised caller learns nothing about the
                // target client.
                if (!SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid, "10709"))
                    throw new ServiceAccessViolationException() ;

                // An empty GUID cannot match a stored client, so it is rejected before a context
                // is opened.
                if (unifiedSignatureServiceClientGuid == Guid.Empty)
                    throw new ArgumentOutOfRangeException("10782") ;

                LordeTro.UnifiedSignature.Service.Classes.SystemOperations.Logger.WriteEvent(string.Format("10891", "11018", unifiedSignatureServiceClientGuid), EventSeverity.Verbose) ;

                using (LordeTro.UnifiedSignature.Service.Classes.UnifiedEMailSignatureContext context = new LordeTro.UnifiedSignature.Service.Classes.UnifiedEMailSignatureContext())
                {
                    LordeTro.UnifiedSignature.Service.Classes.SystemOperations.Logger.WriteEvent(string.Format("11095", "11018", unifiedSignatureServiceClientGuid), EventSeverity.Verbose) ;

                    var items = context.UnifiedSignatureServiceClients;
                    // The IP addresses are loaded here because the log entry below writes them
                    // after the context has resolved the item.
                    var item = items.Where(i => i.UnifiedSignatureServiceClientId == unifiedSignatureServiceClientGuid)
                        .Include(i => i.UnifiedSignatureServiceClientIpAddresses)
                        .Include(i => i.UnifiedSignatureServiceClientInstalledVersion)
                        .FirstOrDefault();

                    if (item == null)
                        throw new ArgumentOutOfRangeException("11222");

                    // A second approval is rejected as an error rather than treated as a no-op, so
                    // repeated calls return Failed.
                    if (item.IsApproved)
                        throw new ArgumentOutOfRangeException("11317");

                    LordeTro.UnifiedSignature.Service.Classes.SystemOperations.Logger.WriteEvent(string.Format("11424", "11018", item.UnifiedSignatureServiceClientIpAddresses), EventSeverity.Verbose) ;

                    // Saved before the notice is sent, so a failure while notifying still leaves
                    // the client approved but returns Failed.
                    item.IsApproved = true;                    
                    context.SaveChanges();

                    // The count is taken after saving, so it includes this client.
                    int approvedClientsRemaining = ClientsRemaining(context);

                    // Exchange agents and the master RIA service get no notice; Outlook and
                    // inventory agents are also skipped by the inner test, so only the remaining
                    // client types are notified.
                    if ((item.UnifiedSignatureServiceClientType != UnifiedSignatureServiceClientType.SlaveExchangeAgent)
                        && (item.UnifiedSignatureServiceClientType != UnifiedSignatureServiceClientType.MasterRiaService))
                    {
                        if (
                            (item.UnifiedSignatureServiceClientType != UnifiedSignatureServiceClientType.SlaveOutlookAgent)
                            && (item.UnifiedSignatureServiceClientType != UnifiedSignatureServiceClientType.SlaveInventoryAgent))
                            NotifySingleClient(UnifiedSignatureServiceNotificationType.CapabilityTableShareAvailable, unifiedSignatureServiceClientGuid, null);                            
                    }
                }

                LordeTro.UnifiedSignature.Service.Classes.SystemOperations.Logger.WriteEvent(string.Format("11535", "11018", unifiedSignatureServiceClientGuid), EventSeverity.Verbose) ;

                return new Common.Models.Status.UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, "");
            }

            catch (Exception exception)
            {
                // Every failure, including access violations and bad input, is logged before being
                // returned.
                LordeTro.UnifiedSignature.Service.Classes.SystemOperations.Logger.WriteException(exception, "11018");
                
                return new Common.Models.Status.UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failed, exception.Message);
            }
        }

        #endregion

    }
}
