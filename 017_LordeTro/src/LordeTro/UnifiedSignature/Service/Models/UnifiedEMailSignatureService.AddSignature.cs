/*
 * Adds one new e-mail signature to the store for an approved client. It first runs checks in
 * order: the client must be approved, the signature must be valid, a licensed module must exist,
 * and no stored signature may share its name and language code. When all checks pass, it saves the
 * signature and its files and broadcasts an EmailSignatureAdded notification. Any exception thrown
 * on this path is logged and returned as a Failure response that carries the exception's message.
 */
using System;
using LordeTro.Licensing;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Classes;
using System.Linq;
using LordeTro.UnifiedSignature.Service.Interfaces;
using System.Data.Entity;

namespace LordeTro.UnifiedSignature.Service.Models {
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService {
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        public UnifiedSignatureServiceOperationResponse AddNewEmailSignature(Guid connectingClientGuid, EMailSignature eMailSignature) {
            // The access, validation, licence and duplicate checks below all signal failure by
            // throwing, and the catch block turns each of those exceptions into a Failure
            // response.
            try {
                Logger.Instance.WriteToLogFile(string.Format("{0}: requested by client {1}.", "AddNewEmailSignature", connectingClientGuid), EventSeverity.Information);

                #region [ Check Access ]
                {
                    Guid cGuid = connectingClientGuid;
                    bool isGuidValid = GlobalFunctions.IsUnifiedSignatureServiceClientApproved(cGuid);
                    // A client that is not approved stops here, before any validation, licence or
                    // database work happens.
                    if (!isGuidValid) throw new UnauthorizedAccessException();
                }
                #endregion

                #region [ Is EMail Signature Valid ? ]
                // The signature is validated before any database context is opened, so invalid
                // input never reaches the store.
                if (!EMailSignature.IsValid(eMailSignature))
                    {
                        throw new InvalidEMailSignatureException();                        
                    }
                #endregion

                Logger.Instance.WriteToLogFile(string.Format("{0}: checking the licence.", "AddNewEmailSignature"), EventSeverity.Information);

                #region [ Check Demo Version / Check if Field excedes limit ] 
                // A new signature needs a licensed module of the service (the primary or the
                // secondary one); an evaluation licence counts only when the licensing library
                // validates it.
                var entityAllowedLength = UnifiedSignatureLicenseManager.Instance.IsAnyModuleLicensed();
                if (!entityAllowedLength)
                {
                    // The licence status code is put into the message, so the caller's Failure
                    // response shows why the licence was refused.
                    throw new InvalidOperationException(string.Format("{0}: no licensed module allows a new e-mail signature ({1}).", "AddNewEmailSignature", UnifiedSignatureLicenseManager.Instance.GetLicenseInfo().LicenseStatusCode));
                }
                #endregion        
                #region [ Try-Finally for UnifiedEMailSignatureContext ]
                using (var ctx = new UnifiedEMailSignatureContext()) {
                    // A duplicate needs both the same name and the same language code, so a
                    // signature with the same name in another language can still be added.
                    var existingEntries = ctx.EMailSignatures.Where((entry =>
                        entry.EMailSignatureName == eMailSignature.EMailSignatureName &&
                        entry.EMailSignatureLanguage.EMailSignatueLanguageCode ==
                        eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode)).Include(
                        conversionInterface => conversionInterface.EMailSignatureLanguage).Include(info => info.EMailSignatureFiles);
                    if (existingEntries.FirstOrDefault() != null) {
                        var message = "An e-mail signature with this name and language already exists.";
                        throw new Exception(message);                        
                    }
                    // Add marks the signature and every entity it reaches as Added. Attaching the
                    // language afterwards switches it to Unchanged, so SaveChanges links to the
                    // existing language row instead of inserting a copy, while the files are still
                    // inserted.
                    ctx.EMailSignatures.Add(eMailSignature);
                    ctx.EMailSignatureLanguages.Attach(eMailSignature.EMailSignatureLanguage);
                    ctx.ChangeTracker.DetectChanges();
                    ctx.SaveChanges();
                    // notify all clients
                    var item = UnifiedSignatureServiceNotificationType.EmailSignatureAdded;
                    // The broadcast runs only after SaveChanges has returned without throwing.
                    BroadcastNotification(true, item, eMailSignature);
                }
                #endregion
                Logger.Instance.WriteToLogFile(string.Format("{0}: added {1} ({2}) with {3} files for client {4}.", "AddNewEmailSignature", eMailSignature.EMailSignatureItemId, eMailSignature.EMailSignatureName, eMailSignature.EMailSignatureFiles.Count, connectingClientGuid), EventSeverity.Information);
                return UnifiedSignatureServiceOperationResponse.Create(UnifiedSignatureServiceOperationStatus.Success);
            }
            catch (Exception ex) {
                Logger.Instance.WriteException(ex, "AddNewEmailSignature: ");
                // The message given to the client is the exception text, for example the
                // duplicate-name message thrown above.
                return UnifiedSignatureServiceOperationResponse.Create(UnifiedSignatureServiceOperationStatus.Failure, ex.Message);
            }
        }
    }
}
