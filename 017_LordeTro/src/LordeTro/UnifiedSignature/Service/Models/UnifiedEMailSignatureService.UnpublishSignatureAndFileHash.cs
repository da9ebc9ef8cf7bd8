/*
 * Two service operations of the signature service share one pattern: build an action description,
 * log the request, do the work, and turn any exception into a logged, non-throwing result.
 * UnPublishEmailSignature checks the caller and the id, then loads the signature with its language
 * and files. It rejects a missing or already-unpublished signature, clears the published state,
 * saves, and then broadcasts an unpublished notification. GetServerFileHash passes four properties
 * of the given file to the file store singleton and returns the hash it computes.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.Entity;
using System.ServiceModel;

using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Service.Classes;
using LordeTro.UnifiedSignature.Service.Interfaces;

using LordeTro.Shared.Infrastructure;

namespace LordeTro.UnifiedSignature.Service.Models
{
    public partial class UnifiedEMailSignatureService : IUnifiedEMailSignatureService
    {
        #region IUnifiedEMailSignatureService Members

        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        /// <summary>
        /// Unpublish o email signature request received for a required email signature
        /// </summary>
        /// <param name="connectingClientGuid">The device from which service method API has been called</param>
        /// <param name="eMailSignatureGuid">The email signature which needs to be unpublished</param>
        /// <returns>The status of the unpublish operation. If the connecting device is not allowed a failure response is returned</returns>
        public UnifiedSignatureServiceOperationResponse UnPublishEmailSignature(Guid connectingClientGuid, Guid eMailSignatureGuid)
        {
            // Starts empty so the catch block can still log when validation fails before the
            // description is built; such failures are logged with an empty description.
            string actionDescription = string.Empty;
            try
            {
                #region Validate the connecting device
                // Access is checked against the ServiceAccess attributes of this operation.
                if (!GlobalFunctions.IsUnifiedSignatureServiceClientApproved(connectingClientGuid))
                {
                    // Like every exception in this method, this is caught below and returned as a
                    // Failure response carrying the message, so the caller never receives the
                    // exception itself.
                    throw new UnauthorizedAccessException("The connecting device failed validation.");
                }
                #endregion

                #region Validate the email signature guid
                // The empty id is rejected before a database context is opened.
                if (eMailSignatureGuid.Equals(Guid.Empty))
                {
                    throw new ArgumentNullException(nameof(eMailSignatureGuid), "An empty e-mail signature id cannot be unpublished.");
                }
                #endregion

                // For an id g this yields "UnPublishEmailSignature-Guid:" followed by g's text,
                // which is reused in every log line of the call.
                actionDescription = "UnPublishEmailSignature" + "-" +
                "Guid" +
                ":" + eMailSignatureGuid.ToString();

                Logger.Instance.WriteToLogFile("Request: " + actionDescription, EventSeverity.Information);

                // The context lives until after the broadcast, so the loaded entity is still
                // attached while clients are notified.
                using (UnifiedEMailSignatureContext unifiedEMailSignatureUnit = new UnifiedEMailSignatureContext())
                {
                    // The language is included because the log line below reads its name; the
                    // files are included so they are loaded with the signature passed to the
                    // broadcast. FirstOrDefault gives null when no row has this id.
                    var eMailSignature = unifiedEMailSignatureUnit.EMailSignatures
                        .Where(e => e.EMailSignatureItemId == eMailSignatureGuid)
                        .Include(e => e.EMailSignatureLanguage)
                        .Include(e => e.EMailSignatureFiles).FirstOrDefault();

                    // A missing signature ends as a Failure response with the message "The e-mail
                    // signature was not found."
                    if (eMailSignature == null)
                    {
                        throw new ArgumentNullException(nameof(eMailSignatureGuid), "The e-mail signature was not found.");
                    }

                    Logger.Instance.WriteToLogFile("Request: " + actionDescription + "-"
                        + "Name" + ":"
                        + eMailSignature.EMailSignatureName + " (" + eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageName + ")", EventSeverity.Information);

                    // update signature object in db
                    if (eMailSignature.EMailSignatureIsPublished == false)
                    {
                        // Unpublishing twice is reported as a failure, so the second call neither
                        // rewrites the row nor notifies clients again.
                        throw new ArgumentNullException(nameof(eMailSignatureGuid), "The e-mail signature is already unpublished.");
                    }
                    eMailSignature.EMailSignatureIsPublished = false;
                    // The publish date is cleared together with the flag, so an unpublished
                    // signature keeps no date.
                    eMailSignature.EMailSignatureDatePublished = null;

                    // Saving comes before the broadcast, so clients are notified only of a change
                    // that has been persisted; if saving throws, no notification is sent and
                    // Failure is returned.
                    unifiedEMailSignatureUnit.SaveChanges();

                    //Notify clients
                    this.BroadcastNotification(eMailSignature.EMailSignatureIsPublished, UnifiedSignatureServiceNotificationType.EmailSignatureUnpublished, eMailSignature);
                }

                // Reached only on the success path, so a request log line without a matching
                // response line marks a failed call.
                Logger.Instance.WriteToLogFile("Response: " + actionDescription, EventSeverity.Information);

                // Success carries an empty message; only Failure responses carry text.
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, string.Empty);
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, actionDescription);
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, exception.Message);
            }
        }

        /// <summary>
        /// Returns the MD5 hash of the stored file (empty when the file is not stored). Any
        /// failure yields an empty string.
        /// </summary>
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureManagementPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceTester)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureMicrosoftOutlookAddIn)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureWindowsLoginClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureServiceHost)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignaturePreviewConfigurationPortal)]
        [ServiceAccess(UnifiedSignatureServiceClientType.UnifiedSignatureInternetExplorerActiveX)]
        public string GetServerFileHash(EMailSignatureFile eMailSignatureFile)
        {
            // Same pattern as above: if the file is null, the exception is logged with this empty
            // description.
            string actionDescription = string.Empty;
            try
            {
                // A null file is caught below like any other failure, so the caller gets an empty
                // string instead of an exception.
                if (null == eMailSignatureFile)
                {
                    throw new ArgumentNullException(nameof(eMailSignatureFile), "A hash needs a file.");
                }

                // A file named "a.htm" gives "GetServerFileHash-FileName:a.htm".
                actionDescription = "GetServerFileHash" + "-"
                + "FileName" + ":" + eMailSignatureFile.EMailSignatureFileName;

                Logger.Instance.WriteToLogFile("Request: " + actionDescription, EventSeverity.Information);

                // Return the file hash
                return UnifiedEMailSignatureFileStore.Instance.GetEmailSignatureFileMd5Hash(eMailSignatureFile.EMailSignatureName, eMailSignatureFile.EMailSignatureLanguageCode, eMailSignatureFile.EMailSignatureFileName, eMailSignatureFile.EMailSignatureIsSubFolder);
            }
            catch (Exception exception)
            {
                // The same empty string is returned for an unstored file and for an error, so only
                // this log entry tells them apart.
                Logger.Instance.WriteException(exception, actionDescription);
                return string.Empty;
            }
        }

        #endregion
    }
}
