using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Text;
using System.Drawing.Imaging;
using System.ServiceModel;
using System.Xml.Serialization;
using Core;
using Infrastructure.Utils.Exception;
using LordeTro.Signatures.Common.Helpers;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Interfaces;
using LordeTro.UnifiedSignature.Service.Classes;
using System.Collections.Concurrent;
using System.Windows.Forms;
using LordeTro.Exceptions;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Service;
using LordeTro.UnifiedSignature.Common.Helpers;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Service.Classes.EMailSignature;
using LordeTro.UnifiedSignature.Service.Models;
using Helper = LordeTro.Signatures.Common.Helpers.Helper;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        /// <summary>
        /// Both attributes list the roles allowed to call this operation; the body still checks the
        /// caller against the client registry before doing anything.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.Administrator)]
        [ServiceAccess(UnifiedSignatureServiceClientType.AdministratorViewer)]
        public UnifiedSignatureServiceOperationResponse RemoveEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid)
        {
            try
            {
                if (!SignatureServiceHelper.CheckServiceClientAccess(connectingClientGuid, StringPool.GetString(18701)))
                    throw CreateExceptionAuthorization();

                if (eMailSignatureGuid == Guid.Empty)
                    throw CreateExceptionBadParameter(StringPool.GetString(15360)); 

                Log(String.Format(StringPool.GetString(18742), StringPool.GetString(18813), eMailSignatureGuid), eventSeverity: EventSeverity.Critical);

                string eMailSignatureName;

                using (UnifiedEMailSignatureContext context = new UnifiedEMailSignatureContext())
                {
                    var eMailSignatures = context.EMailSignatures;

                    var eMailSignature = eMailSignatures.Where(x => x.EMailSignatureItemId == eMailSignatureGuid)
                        .Include(x => x.EMailSignatureLanguage).Include(x=>x.EMailSignatureFiles)
                        .FirstOrDefault();

                    if (eMailSignature == null)
                        throw CreateExceptionBadParameter(StringPool.GetString(18858));

                    Log(String.Format(StringPool.GetString(18943), StringPool.GetString(18813), XmlLanguageResultHelper.GetStringFromItalianCultureLabel(eMailSignature.EMailSignatureLanguage), eMailSignature.EMailSignatureItemId));

                    // The default signature can never be deleted; this check runs before any link
                    // rows are touched.
                    if (eMailSignature.IsDefaultSignature)
                        throw CreateExceptionBadParameter(StringPool.GetString(19054)); 

                    var serviceCients = context.UnifiedSignatureServiceClientEMailSignatures;

                    // Rows with an empty client id are skipped, so only real clients get a
                    // per-client removal call.
                    var serviceClientEMailSignatures = serviceCients.Where(x => x.UnifiedSignatureServiceClientEMailSignatureItemId == eMailSignatureGuid && x.UnifiedSignatureServiceClientEMailSignatureClientId != Guid.Empty).ToList();

                    Log(StringPool.GetString(19139),eventSeverity:EventSeverity.Critical);

                    if (serviceClientEMailSignatures.Count() > 0)
                    {
                        foreach (var serviceEmailClient in serviceClientEMailSignatures)
                        {

                            if (serviceEmailClient != null)
                            {
                                // The result of each per-client removal is not checked, so one
                                // client failing here does not stop the delete.
                                var removeEMailSignatureResult = RemoveEMailSignature(connectingClientGuid, serviceEmailClient.UnifiedSignatureServiceClientEMailSignatureClientId, eMailSignature);
                            }
                        }

                    }

                    // The link rows are removed only after each client has had the signature taken
                    // away, so the per-client removal can still see them; rows with an empty
                    // client id were filtered out above and stay tracked unless removed elsewhere.
                    var emailSignatureClientsRemoveResult = serviceCients.RemoveRange(serviceClientEMailSignatures);

                    // The name is read while the context is still open, because the final log line
                    // runs after the context is disposed.
                    eMailSignatureName =XmlLanguageResultHelper.GetStringFromItalianCultureLabel(eMailSignature.EMailSignatureLanguage);

                    var emailSignatureResult = eMailSignatures.Remove(eMailSignature);

                    // DetectChanges makes sure every removal above is picked up before SaveChanges
                    // writes them in one batch.
                    context.ChangeTracker.DetectChanges();

                    int savedChangesCount = context.SaveChanges();

                    // Clients are told only after SaveChanges has returned, so a failed save never
                    // announces a removal.
                    BroadcastNotification(true, UnifiedSignatureServiceNotificationType.EMailSignatureRemoved, eMailSignature);
                }

                Log(String.Format(StringPool.GetString(19377), StringPool.GetString(18813), eMailSignatureName, eMailSignatureGuid), eventSeverity:EventSeverity.Critical);

                return AsUnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Succeeded, "");
            }
            catch (Exception exception)
            {
                LogException(exception, StringPool.GetString(18813));

                return AsUnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failed,
                    exception.Message);
            }
        }
    }
}
