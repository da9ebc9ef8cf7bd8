/*
 * Removes an email signature. It checks that the caller is an approved client and that the id is
 * not empty, then loads the signature together with its language and files. It unconfigures the
 * signature on each client linked to it, deletes those link rows and the signature in one save,
 * and broadcasts a removal notification. Any exception is logged and returned as a Failure
 * response carrying the exception's message, rather than rethrown.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Core;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.Shared.Infrastructure;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        public UnifiedSignatureServiceOperationResponse RemoveEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid)
        {
            try
            {
                // An unapproved caller throws here, and the catch below turns that into a Failure
                // response.
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                    throw new UnauthorizedAccessException();

                if (eMailSignatureGuid == Guid.Empty)
                    throw new ArgumentException(StringPool.GetString(15360)); 

                string eMailSignatureName;

                using (UnifiedEMailSignatureContext context = new UnifiedEMailSignatureContext())
                {
                    var eMailSignatures = context.EMailSignatures;

                    // The language and files are loaded eagerly with the signature, so they are
                    // present on the entity passed to UnConfigureEmailSignatureOnClient and
                    // BroadcastNotification.
                    var eMailSignature = eMailSignatures.Where(x => x.EMailSignatureItemId == eMailSignatureGuid)
                        .Include(x => x.EMailSignatureLanguage).Include(x=>x.EMailSignatureFiles)
                        .FirstOrDefault();

                    if (eMailSignature == null)
                        throw new ArgumentException(StringPool.GetString(18858));

                    var serviceCients = context.UnifiedSignatureServiceClientEMailSignatures;

                    // ToList materialises the links so they can be iterated and later passed to
                    // RemoveRange. Links whose client id is Guid.Empty are neither unconfigured
                    // nor removed.
                    var serviceClientEMailSignatures = serviceCients.Where(x => x.UnifiedSignatureServiceClientEMailSignatureItemId == eMailSignatureGuid && x.UnifiedSignatureServiceClientEMailSignatureClientId != Guid.Empty).ToList();

                    if (serviceClientEMailSignatures.Count() > 0)
                    {
                        foreach (var serviceEmailClient in serviceClientEMailSignatures)
                        {

                            if (serviceEmailClient != null)
                            {
                                // The returned value is not checked, so deletion goes on whatever
                                // this call reports.
                                var removeEMailSignatureResult = UnConfigureEmailSignatureOnClient(connectingClientGuid, serviceEmailClient.UnifiedSignatureServiceClientEMailSignatureClientId, eMailSignature);
                            }
                        }

                    }

                    var emailSignatureClientsRemoveResult = serviceCients.RemoveRange(serviceClientEMailSignatures);

                    eMailSignatureName = eMailSignature.EMailSignatureName;

                    var emailSignatureResult = eMailSignatures.Remove(eMailSignature);

                    // The link removals and the signature removal are written together by the
                    // single SaveChanges below.
                    context.ChangeTracker.DetectChanges();

                    int savedChangesCount = context.SaveChanges();

                    // This runs only after SaveChanges succeeds, and it passes the entity that has
                    // just been deleted.
                    BroadcastNotification(true, UnifiedSignatureServiceNotificationType.EmailSignatureRemoved, eMailSignature);
                }

                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, "");
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, string.Empty);

                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure,
                    exception.Message);
            }
        }
    }
}
