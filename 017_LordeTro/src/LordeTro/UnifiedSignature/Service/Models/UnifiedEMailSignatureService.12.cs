using System;
using System.Collections.Generic;
using System.Linq;
using LordeTro.Exceptions;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.ConfigProxy;
using LordeTro.Shared.Infrastructure.Exceptions;
using LordeTro.Shared.Infrastructure.Extensions;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        /// <summary>
        /// Only these two client types are listed for this operation.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureRecorderDevice)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureController)]
        public UnifiedSignatureServiceOperationResponse UpdateEmailSignature(Guid connectingClientGuid, EMailSignature eMailSignature)
        {
            try
            {
                UnifiedSignatureInfrastructureProxy.GetInfrastructure().GetLogger()
                    .LogActivity(StringUtilities.BuildMessageString(ServiceTextResources.UPDATE_SIGNATURE_HIT_LOG_TEMPLATE,
                            ServiceTextResources.UNIFIED_EMAIL_SIGNATURE_SERVICE,
                            connectingClientGuid), EventSeverity.Debug);
                
                // The credentials are checked before the signature, so an unauthorised caller gets
                // the credentials message.
                if (!ValidationUtilities.ValidateCredentials(connectingClientGuid, UnifiedSignatureServiceOperationType.UpdateEmailSignature))
                {
                    throw new LordeTroExpectedException(ServiceTextResources.INVALID_CREDENTIALS_EXCEPTION_MESSAGE);
                }

                if (!generalValidator.ValidateEmailSignature(eMailSignature))
                {
                    throw new LordeTroExpectedException(ServiceTextResources.EMAIL_SIGNATURE_VALIDATION_EXCEPTION);
                }

                if (!ValidationUtilities.ValidateServiceAccess(this,UnifiedSignatureServiceOperationType.UpdateEmailSignature))
                {
                    if (!ValidationUtilities.ValidateServiceAccess(this, UnifiedSignatureServiceOperationType.UpdateEmailSignature))
                    {
                        throw new LordeTroExpectedException(ServiceTextResources.SERVICE_ACCESS_NOT_PROVIDED_EXCEPTION);
                    }
                }

                using (UnifiedEMailSignatureContext dbContext = new UnifiedEMailSignatureContext())
                {
                    EMailSignature existingEmailSignatureToUpdate = dbContext.UnifiedEmailSignatures
                        .FirstOrDefault(eMailSignatureItem => eMailSignatureItem.EMailSignatureItemId == eMailSignature.EMailSignatureItemId);

                    // When no stored record has this id, nothing is removed and the call acts as
                    // an insert.
                    if (null != existingEmailSignatureToUpdate)
                    {
                        // The delete is committed by its own SaveChanges before the new record is
                        // added, so a failure after this point leaves no record under this id.
                        dbContext.UnifiedEmailSignatures.Remove(existingEmailSignatureToUpdate);
                        dbContext.ChangeTracker.DetectChanges();
                        dbContext.SaveChanges();
                    }

                    // The total is reset so it counts only the files in this request, whatever
                    // value the caller sent.
                    eMailSignature.ActualTransferedSizeInBytes = 0;

                    foreach (EMailSignatureFile eMailSignatureFile in eMailSignature.SourceFiles
                        .OrderBy(sourceFile => sourceFile.EMailSignatureFileType))
                    {
                        // Adds every end point's content size across all files. For example, end
                        // points of 100 and 50 in one file and 25 in another give 175. The
                        // ordering does not change the sum.
                        eMailSignature.ActualTransferedSizeInBytes += eMailSignatureFile.SasEndEntryPoints.Sum(endPoint => endPoint.SasEntryPointContentSizeInBytes);
                    }

                    // The stored language row replaces the one sent by the caller, so the new
                    // signature links to an existing language. If no code matches, the language
                    // becomes null. If the caller sent no language, the lookup throws and the call
                    // returns Failed.
                    eMailSignature.EMailSignatureLanguage = dbContext.UnifiedEmailSignatureLanguages
                        .FirstOrDefault(eMailSignatureLanguage => eMailSignatureLanguage.EMailSignatueLanguageCode == eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode);

                    EMailSignature savedSignature = dbContext.UnifiedEmailSignatures.Add(eMailSignature);

                    dbContext.ChangeTracker.DetectChanges();
                    int result = dbContext.SaveChanges();
                }
                // Clients are notified only after the context is disposed, which means the save
                // has succeeded.
                BroadcastNotification(true, UnifiedSignatureServiceNotificationType.UpdateEmailSignatureNotification, eMailSignature);
                
                UnifiedSignatureInfrastructureProxy.GetInfrastructure().GetLogger()
                    .LogActivity(StringUtilities.BuildMessageString(ServiceTextResources.UPDATE_SIGNATURE_SUCCESS_LOG_TEMPLATE,
                            ServiceTextResources.UNIFIED_EMAIL_SIGNATURE_SERVICE,
                            eMailSignature.EMailSignatureItemId, eMailSignature.EMailSignatueName,
                            eMailSignature.SourceFiles.Count,
                            connectingClientGuid), EventSeverity.Debug);

                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, String.Empty);
            }
            catch (Exception exception)
            {
                UnifiedSignatureInfrastructureProxy.GetInfrastructure().GetLogger().LogException(exception, ServiceTextResources.UNIFIED_EMAIL_SIGNATURE_SERVICE);
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failed, exception.Message);
            }
        }
    }
}
