using System;
using System.Collections.Generic;
using System.Linq;
using LordeTro.Shared;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Models.Client;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Main;
using Html2Rtf=SautinSoft.HtmlToRtf;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    public static class ExtensionMethods
    {
        /// <summary>
        /// Reports a change when the signature, its USN or any of its files is newer than the last
        /// sync. An invalid signature never counts as changed.
        /// </summary>
        public static bool IsChanged(
            this EMailSignature eMailSignature,
            DateTime? compareToDateTime,
            long eMailSignatureUsn)
        {
            // A null timestamp means nothing was synced yet, so any set modification time counts
            // as newer.
            if (!compareToDateTime.HasValue)
                compareToDateTime = DateTime.MinValue;

            if (!eMailSignature.IsValid())
                return false;

            // A null LastModifiedDateTime compares false under lifted nullable comparison, so it
            // never triggers a change by itself.
            if (eMailSignature.LastModifiedDateTime > compareToDateTime)
                return true;

            // The USN check catches server-side updates that did not move the timestamp.
            if (eMailSignature.Usn > eMailSignatureUsn)
                return true;

            return eMailSignature.EmailSignatureFiles.Any(eMailSignatureFile => 
                eMailSignatureFile.LastModifiedDateTime > compareToDateTime);
        }

        /// <summary>
        /// Builds the short summaries sent back to the service. Returns null instead of throwing
        /// when the input is null or any item fails.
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
                if (unifiedSignatureClientEMailSignatures == null)
                    throw new ArgumentNullException();

                foreach (var unifiedSignatureClientAccountEMail in
                    unifiedSignatureClientEMailSignatures)
                {
                    var serviceEmailSignature = new UnifiedSignatureServiceClientEMailSignature();
                    // Each summary gets a fresh Guid as its USN, so the value differs on every
                    // call even for unchanged input.
                    serviceEmailSignature.Usn = Guid.NewGuid();
                    serviceEmailSignature.Name = unifiedSignatureClientAccountEMail.Name;
                    serviceEmailSignature.Id = unifiedSignatureClientAccountEMail.Id;
                    var imageData = unifiedSignatureClientAccountEMail.ImageData;
                    serviceEmailSignature.ImageData = imageData;
                    unifiedSignatureServiceClientEMailSignatures.Add(serviceEmailSignature);
                }

                return unifiedSignatureServiceClientEMailSignatures;
            }
            catch (Exception e)
            {
                SystemMonitor.Instance.OperationError(e, "ToUnifiedSignatureServiceClientEMailSignatures: ", EventSeverity.Error);
                return null;
            }
        }

        /// <summary>
        /// Builds a local client copy with copies of all attached files. An invalid signature
        /// throws before the try block. Later failures are logged and give null.
        /// </summary>
        public static UnifiedSignatureClientEMailSignature ToUnifiedSignatureClientEMailSignature(
            this EMailSignature eMailSignature)
        {
            var unifiedSignatureClientEMailSignature = new UnifiedSignatureClientEMailSignature();

            if (!eMailSignature.IsValid())
                throw new ArgumentNullException();

            try
            {
                unifiedSignatureClientEMailSignature.Id = eMailSignature.Id;
                unifiedSignatureClientEMailSignature.Name = eMailSignature.Name;
                unifiedSignatureClientEMailSignature.ImageData = eMailSignature.ImageData;
                unifiedSignatureClientEMailSignature.Content = eMailSignature.Content;
                unifiedSignatureClientEMailSignature.EmailSignatureFormat = eMailSignature.EmailSignatureFormat;
                unifiedSignatureClientEMailSignature.EmailSignatureFont = eMailSignature.EmailSignatureFont;
                unifiedSignatureClientEMailSignature.EmailAddress = eMailSignature.EmailAddress;
                unifiedSignatureClientEMailSignature.CreatedDateTime = eMailSignature.CreatedDateTime;
                unifiedSignatureClientEMailSignature.EmailSignatureFontSize = eMailSignature.EmailSignatureFontSize;
                unifiedSignatureClientEMailSignature.EmailSignatureFontHexColor = eMailSignature.EmailSignatureFontHexColor;
                unifiedSignatureClientEMailSignature.DeletedDateTime = eMailSignature.DeletedDateTime;
                unifiedSignatureClientEMailSignature.Usn = eMailSignature.Usn;
                // The copy's modification time is the newest of the signature and all its files. A
                // later sync then sees a file change as a change of the whole signature.
                unifiedSignatureClientEMailSignature.LastModifiedDateTime = eMailSignature.LatestChange();
                unifiedSignatureClientEMailSignature.EmailSignatureFiles = new List<EMailSignatureFile>();

                foreach (var eMailSignatureFile in eMailSignature.EmailSignatureFiles)
                {
                    var signatureFile = new EMailSignatureFile();
                    // File copies get new Ids, so the source file Ids are not carried over.
                    signatureFile.Id = Guid.NewGuid();
                    
                    signatureFile.ImageData = eMailSignatureFile.ImageData;
                    signatureFile.FileType = eMailSignatureFile.FileType;
                    signatureFile.FileSize = eMailSignatureFile.FileSize;
                    signatureFile.FileName = eMailSignatureFile.FileName;
                    signatureFile.CreatedDateTime = eMailSignatureFile.CreatedDateTime;
                    signatureFile.ContentType = eMailSignatureFile.ContentType;
                    signatureFile.InUse = eMailSignatureFile.InUse;
                    signatureFile.EmailSignatureUsn = eMailSignatureFile.EmailSignatureUsn;
                    signatureFile.DeletedDateTime = eMailSignatureFile.DeletedDateTime;
                    signatureFile.Usn = eMailSignatureFile.Usn;

                    // Every file copy takes the signature-wide latest change, not its own time.
                    // Example: signature 10:00 and files 09:00 and 11:00 give 11:00 on every copy.
                    signatureFile.LastModifiedDateTime = eMailSignature.LatestChange();

                    unifiedSignatureClientEMailSignature.EmailSignatureFiles.Add(signatureFile);
                }

                return unifiedSignatureClientEMailSignature;
            }
            catch (Exception e)
            {
                SystemMonitor.Instance.OperationError(e, "ToUnifiedSignatureClientEMailSignature: ", EventSeverity.Error);
                return null;
            }
        }

        /// <summary>
        /// Gives DateTime.MinValue for an invalid signature or when no time is set. Null timestamps
        /// are skipped, so the result is never null.
        /// </summary>
        private static DateTime? LatestChange(this EMailSignature eMailSignature)
        {
            DateTime? latestChange = DateTime.MinValue;

            if (!eMailSignature.IsValid())
                return latestChange;

            if (eMailSignature.LastModifiedDateTime > latestChange)
                latestChange = eMailSignature.LastModifiedDateTime;

            foreach (var eMailSignatureFile in eMailSignature.EmailSignatureFiles)
            {
                if (eMailSignatureFile.LastModifiedDateTime > latestChange)
                    latestChange = eMailSignatureFile.LastModifiedDateTime;
            }

            return latestChange;
        }
        
    }
}
