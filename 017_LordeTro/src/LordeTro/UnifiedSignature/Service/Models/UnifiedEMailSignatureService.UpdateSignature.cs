/*
 * Replaces a stored email signature with the one supplied by an approved client. After the
 * approval and validity checks, it deletes any record with the same item id, totals the file
 * lengths, links the language by its code, and adds the signature, all in one database
 * transaction. A committed change is broadcast to listeners. Any exception thrown along the way
 * ends in a Failure response carrying its message, not a thrown error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        public UnifiedSignatureServiceOperationResponse UpdateEmailSignature(Guid connectingClientGuid, EMailSignature eMailSignature)
        {
            // The unauthorised and invalid-signature exceptions thrown below also land in this
            // catch, so a rejected caller gets a Failure response whose message is the exception's
            // own.
            try
            {
                Logger.Instance.WriteToLogFile(string.Format("{0}: update requested by client {1}.", "UpdateEmailSignature",
                            connectingClientGuid), EventSeverity.Debug);
                
                // The credentials are checked before the signature, so an unauthorised caller gets
                // the credentials message.
                // The credentials check also checks this operation's service access for the
                // client's type.
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                {
                    throw new UnauthorizedAccessException();
                }

                if (!EMailSignature.IsValid(eMailSignature))
                {
                    throw new InvalidEMailSignatureException();
                }

                using (UnifiedEMailSignatureContext dbContext = new UnifiedEMailSignatureContext())
                using (var transaction = dbContext.Database.BeginTransaction())
                {
                    // The match is by item id alone; when no record matches, nothing is deleted
                    // and the supplied signature is simply added, so an update of an unknown id
                    // acts as an insert.
                    EMailSignature existingEmailSignatureToUpdate = dbContext.EMailSignatures
                        .FirstOrDefault(eMailSignatureItem => eMailSignatureItem.EMailSignatureItemId == eMailSignature.EMailSignatureItemId);

                    if (null != existingEmailSignatureToUpdate)
                    {
                        // The delete is saved by its own SaveChanges before the new record is
                        // added, inside a transaction that is committed only after the add is saved.
                        dbContext.EMailSignatures.Remove(existingEmailSignatureToUpdate);
                        dbContext.ChangeTracker.DetectChanges();
                        dbContext.SaveChanges();
                    }

                    // The caller's total is discarded and rebuilt from the files, so a stale or
                    // wrong length sent by the client is never stored.
                    eMailSignature.EMailSignatureTotalLength = 0;

                    foreach (EMailSignatureFile eMailSignatureFile in eMailSignature.EMailSignatureFiles
                        .OrderBy(sourceFile => sourceFile.EMailSignatureFileType))
                    {
                        // Adds every file's length. For example, files of 1000 and 500 bytes give
                        // 1500. The ordering does not change the sum.
                        eMailSignature.EMailSignatureTotalLength += eMailSignatureFile.EMailSignatureFileLength;
                    }

                    // The language is swapped for the row loaded from this context with the same
                    // code, so the add refers to that row. If no code matches, FirstOrDefault
                    // gives null and the signature's language becomes null.
                    eMailSignature.EMailSignatureLanguage = dbContext.EMailSignatureLanguages
                        .FirstOrDefault(eMailSignatureLanguage => eMailSignatureLanguage.EMailSignatueLanguageCode == eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode);

                    EMailSignature savedSignature = dbContext.EMailSignatures.Add(eMailSignature);

                    dbContext.ChangeTracker.DetectChanges();
                    int result = dbContext.SaveChanges();
                    // If anything throws before this point, the transaction is disposed
                    // uncommitted, so the earlier delete is not kept and the old record stays.
                    transaction.Commit();
                }
                // Runs only after a commit and after the context is disposed; it sends the
                // caller's object, which now holds the computed total length and the language
                // found above.
                BroadcastNotification(true, UnifiedSignatureServiceNotificationType.EmailSignatureConfigurationChanged, eMailSignature);
                
                Logger.Instance.WriteToLogFile(string.Format("{0}: updated {1} ({2}) with {3} files for client {4}.", "UpdateEmailSignature",
                            eMailSignature.EMailSignatureItemId, eMailSignature.EMailSignatureName,
                            eMailSignature.EMailSignatureFiles.Count,
                            connectingClientGuid), EventSeverity.Debug);

                // A successful update carries an empty message.
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, String.Empty);
            }
            catch (Exception exception)
            {
                // The exception is logged before its message is returned.
                Logger.Instance.WriteException(exception, "UpdateEmailSignature: ");
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, exception.Message);
            }
        }
    }
}
