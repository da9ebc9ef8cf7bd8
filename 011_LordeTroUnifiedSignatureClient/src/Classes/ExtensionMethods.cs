/*
 * Converts e-mail signatures between the service's signature model and the client's own models,
 * and detects whether a signature changed since a known point. IsChanged compares a signature's
 * timestamps and update sequence number against a caller's last-seen values.
 * ToUnifiedSignatureClientEMailSignature copies a signature and its files into a client model,
 * stamping every copy with the newest timestamp found by LatestChange.
 * ToUnifiedSignatureServiceClientEMailSignatures turns a list of client signatures into summaries
 * tagged with the running client's id from the UnifiedSignatureClient singleton. Both conversions
 * log failures and return null instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Reports a change when the signature's own timestamp, its sequence number, or any file's
        /// timestamp is newer than the caller's last-seen values. For example, last seen at 10:00
        /// with sequence 5, a signature at 09:00 with sequence 6 counts as changed.
        /// </summary>
        public static bool IsChanged(
            this EMailSignature eMailSignature,
            DateTime? compareToDateTime,
            long eMailSignatureUsn)
        {
            // With no reference time, MinValue makes any non-null timestamp count as a change.
            if (!compareToDateTime.HasValue)
                compareToDateTime = DateTime.MinValue;

            // An invalid signature is reported as unchanged rather than causing an exception.
            if (!EMailSignature.IsValid(eMailSignature))
                return false;

            // A null EMailSignatureItemLastChanged compares false under lifted nullable comparison, so it
            // never triggers a change by itself.
            if (eMailSignature.EMailSignatureItemLastChanged > compareToDateTime)
                return true;

            // The sequence check catches changes whose timestamps did not move past the reference
            // time.
            if (eMailSignature.EMailSignatureItemUsn > eMailSignatureUsn)
                return true;

            // Files with a null timestamp never count as changed, by the same lifted comparison as
            // above.
            return eMailSignature.EMailSignatureFiles.Any(eMailSignatureFile => 
                eMailSignatureFile.EMailSignatureItemLastChanged > compareToDateTime);
        }

        /// <summary>
        /// Returns an empty list for empty input, and null when the input is null or any item fails
        /// to convert.
        /// </summary>
        public static List<UnifiedSignatureServiceClientEMailSignature>
            ToUnifiedSignatureServiceClientEMailSignatures(this
            List<UnifiedSignatureClientEMailSignature>
            unifiedSignatureClientEMailSignatures)
        {
            var unifiedSignatureServiceClientEMailSignatures =
                new List<UnifiedSignatureServiceClientEMailSignature>();

            try
            {
                // Thrown only to reach the catch below, which logs it and returns null to the
                // caller.
                if (unifiedSignatureClientEMailSignatures == null)
                    throw new ArgumentNullException();

                foreach (var unifiedSignatureClientAccountEMail in
                    unifiedSignatureClientEMailSignatures)
                {
                    var serviceEmailSignature = new UnifiedSignatureServiceClientEMailSignature();
                    // Each summary gets a fresh Guid as its identity, so the value differs on every
                    // call even for unchanged input.
                    serviceEmailSignature.UnifiedSignatureServiceClientEMailSignatureId = Guid.NewGuid();
                    // Every summary is tagged with the same client id, read from the singleton's
                    // service client information.
                    serviceEmailSignature.UnifiedSignatureServiceClientEMailSignatureClientId = UnifiedSignatureClient.Instance.UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationId;
                    serviceEmailSignature.UnifiedSignatureServiceClientEMailSignatureName = unifiedSignatureClientAccountEMail.EMailSignatureName;
                    serviceEmailSignature.UnifiedSignatureServiceClientEMailSignatureItemId = unifiedSignatureClientAccountEMail.EMailSignatureItemId;
                    var imageData = unifiedSignatureClientAccountEMail.EMailSignatureLanguage;
                    serviceEmailSignature.UnifiedSignatureServiceClientEMailSignatureLanguage = imageData;
                    unifiedSignatureServiceClientEMailSignatures.Add(serviceEmailSignature);
                }

                return unifiedSignatureServiceClientEMailSignatures;
            }
            catch (Exception e)
            {
                // The whole conversion is dropped on any failure; no partial list is returned.
                Logger.Instance.WriteException(e, "ToUnifiedSignatureServiceClientEMailSignatures: ", EventSeverity.Error);
                return null;
            }
        }

        /// <summary>
        /// Builds a deep copy of the signature and its files, so later edits to the copy do not
        /// touch the source's file list.
        /// </summary>
        public static UnifiedSignatureClientEMailSignature ToUnifiedSignatureClientEMailSignature(
            this EMailSignature eMailSignature)
        {
            var unifiedSignatureClientEMailSignature = new UnifiedSignatureClientEMailSignature();

            // This check sits outside the try, so an invalid signature throws to the caller
            // instead of being logged and returned as null.
            if (!EMailSignature.IsValid(eMailSignature))
                throw new ArgumentNullException();

            try
            {
                unifiedSignatureClientEMailSignature.EMailSignatureItemId = eMailSignature.EMailSignatureItemId;
                unifiedSignatureClientEMailSignature.EMailSignatureName = eMailSignature.EMailSignatureName;
                unifiedSignatureClientEMailSignature.EMailSignatureLanguage = eMailSignature.EMailSignatureLanguage;
                unifiedSignatureClientEMailSignature.EMailSignatureUserHtml = eMailSignature.EMailSignatureUserHtml;
                unifiedSignatureClientEMailSignature.EMailSignatureIsPublished = eMailSignature.EMailSignatureIsPublished;
                unifiedSignatureClientEMailSignature.EMailSignatureConfigureForNewEmails = eMailSignature.EMailSignatureConfigureForNewEmails;
                unifiedSignatureClientEMailSignature.EMailSignatureConfigureForReplyForward = eMailSignature.EMailSignatureConfigureForReplyForward;
                unifiedSignatureClientEMailSignature.EMailSignatureDatePublished = eMailSignature.EMailSignatureDatePublished;
                unifiedSignatureClientEMailSignature.EMailSignatureAutomaticallyConfigure = eMailSignature.EMailSignatureAutomaticallyConfigure;
                unifiedSignatureClientEMailSignature.EMailSignatureEnforcePolicy = eMailSignature.EMailSignatureEnforcePolicy;
                unifiedSignatureClientEMailSignature.EMailSignatureTotalLength = eMailSignature.EMailSignatureTotalLength;
                unifiedSignatureClientEMailSignature.EMailSignatureItemUsn = eMailSignature.EMailSignatureItemUsn;
                // Stores the newest timestamp among the signature and its files, not the
                // signature's own value. With a signature at 10:00 and a file at 11:00, the copy
                // records 11:00.
                unifiedSignatureClientEMailSignature.EMailSignatureItemLastChanged = eMailSignature.LatestChange();
                unifiedSignatureClientEMailSignature.EMailSignatureFiles = new List<EMailSignatureFile>();

                foreach (var eMailSignatureFile in eMailSignature.EMailSignatureFiles)
                {
                    var signatureFile = new EMailSignatureFile();
                    // File copies keep the service's Ids, so a transfer names the same file there.
                    signatureFile.EMailSignatureItemId = eMailSignatureFile.EMailSignatureItemId;
                    
                    // Each copied file points back to its parent through the parent's item id.
                    signatureFile.EMailSignatureId = eMailSignature.EMailSignatureItemId;
                    signatureFile.EMailSignatureFileType = eMailSignatureFile.EMailSignatureFileType;
                    signatureFile.EMailSignatureFileLength = eMailSignatureFile.EMailSignatureFileLength;
                    signatureFile.EMailSignatureFileName = eMailSignatureFile.EMailSignatureFileName;
                    signatureFile.EMailSignatureName = eMailSignatureFile.EMailSignatureName;
                    signatureFile.EMailSignatureLanguageCode = eMailSignatureFile.EMailSignatureLanguageCode;
                    signatureFile.EMailSignatureIsSubFolder = eMailSignatureFile.EMailSignatureIsSubFolder;
                    signatureFile.EMailSignatureFileMd5Hash = eMailSignatureFile.EMailSignatureFileMd5Hash;
                    signatureFile.EMailSignatureOriginalFileName = eMailSignatureFile.EMailSignatureOriginalFileName;
                    signatureFile.EMailSignatureItemUsn = eMailSignatureFile.EMailSignatureItemUsn;

                    // Each file copy also takes the signature-wide latest change instead of its
                    // own timestamp, so all copies share one value.
                    signatureFile.EMailSignatureItemLastChanged = eMailSignature.LatestChange();

                    unifiedSignatureClientEMailSignature.EMailSignatureFiles.Add(signatureFile);
                }

                return unifiedSignatureClientEMailSignature;
            }
            catch (Exception e)
            {
                Logger.Instance.WriteException(e, "ToUnifiedSignatureClientEMailSignature: ", EventSeverity.Error);
                return null;
            }
        }

        /// <summary>
        /// Finds the newest timestamp across the signature and all its files, and is never null.
        /// </summary>
        private static DateTime? LatestChange(this EMailSignature eMailSignature)
        {
            // MinValue is the floor, so an invalid signature or one with no timestamps yields
            // MinValue.
            DateTime? latestChange = DateTime.MinValue;

            if (!EMailSignature.IsValid(eMailSignature))
                return latestChange;

            // A null timestamp compares false and is skipped, so it never replaces a known value.
            if (eMailSignature.EMailSignatureItemLastChanged > latestChange)
                latestChange = eMailSignature.EMailSignatureItemLastChanged;

            // Each file can only raise the result. Files at 09:00 and 12:00 under a signature at
            // 10:00 give 12:00.
            foreach (var eMailSignatureFile in eMailSignature.EMailSignatureFiles)
            {
                if (eMailSignatureFile.EMailSignatureItemLastChanged > latestChange)
                    latestChange = eMailSignatureFile.EMailSignatureItemLastChanged;
            }

            return latestChange;
        }
        
    }
}
