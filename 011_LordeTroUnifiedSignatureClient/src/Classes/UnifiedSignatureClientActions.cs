/*
 * A lazily created singleton that gathers client-side signature actions: finding the local folder
 * of a signature's files, loading a banner signature's HTML from the local database and file
 * store, restarting the service client, and forwarding approve and block requests to the service.
 * Service work goes through UnifiedSignatureClient.Instance, whose channel and subscription
 * information the ServiceClient and ClientGuid properties read on every access. Methods catch
 * exceptions, log them with a per-method prefix, then either rethrow (folder lookup), return null
 * (HTML lookup) or return a Failure status or response. Approve and block need the client to have
 * subscribed first, so that ClientGuid is not empty.
 */
using System;
using System.Data.Entity;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using LordeTro.Exceptions;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.Status;
using HTMLConverter = SautinSoft.HtmlToRtf;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    public sealed partial class UnifiedSignatureClientActions
    {
        /// <summary>
        /// Marked volatile so that threads reading it outside the lock in Instance see a fully
        /// constructed object once it is set.
        /// </summary>
        private static volatile UnifiedSignatureClientActions _instance;

        /// <summary>
        /// Private so that Instance is the only way to obtain an object.
        /// </summary>
        private UnifiedSignatureClientActions()
        {
        }

        /// <summary>
        /// Lock to add signatures to local repository
        /// </summary>
        static readonly object SignatureLogicLock = new object();

        /// <summary>
        /// Guards only the creation of _instance inside Instance.
        /// </summary>
        static readonly object SyncRoot = new Object();

        /// <summary>
        /// The service channel of the subscribed client (UnifiedSignatureClient.Warmup opens it).
        /// </summary>
        private static UnifiedSignaturesServiceReference.UnifiedEMailSignatureServiceClient ServiceClient
        {
            // Read fresh on each access rather than cached, so calls after RestartService go
            // through whatever channel the client holds at that moment.
            get { return UnifiedSignatureClient.Instance.UnifiedSignatureServiceClient; }
        }

        /// <summary>
        /// The Guid the service gave this client on Subscribe; empty until the client subscribed.
        /// </summary>
        private static Guid ClientGuid
        {
            get
            {
                var information = UnifiedSignatureClient.Instance.UnifiedSignatureServiceClientInformation;
                // A null information object means the client has not subscribed. It maps to
                // Guid.Empty, which Approve and Block test before calling the service.
                return information == null ? Guid.Empty : information.UnifiedSignatureServiceClientInformationId;
            }
        }

        /// <summary>
        /// Return the singleton instance
        /// </summary>
        public static UnifiedSignatureClientActions Instance
        {
            get
            {
                // The first check skips the lock once the instance exists. The second check,
                // inside the lock, stops two threads that both saw null from each creating an
                // instance.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                            _instance = new UnifiedSignatureClientActions();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Get the email signature local file path
        /// </summary>
        /// <param name="eMailSignature"></param>
        /// <param name="subFolder"></param>
        public string GetEmailSignatureFilePath(EMailSignature eMailSignature, bool subFolder)
        {
            const string Prefix = "GetEmailSignatureFilePath: ";

            try
            {
                EMailSignatureFile file;

                // true selects the first ImageFile entry and false the first HtmlFile entry. The
                // result is that file's directory, so for a local full name like
                // root\sig\images\logo.png with subFolder true, the method returns
                // root\sig\images.
                if (subFolder)
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}EmailSignature root folder was requested.", Prefix));
                    file = eMailSignature.EMailSignatureFiles.FirstOrDefault(emsf => emsf.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.ImageFile);
                }
                else
                {
                    Logger.Instance.WriteToLogFile(string.Format("{0}EmailSignature sub folder was requested.", Prefix));
                    file = eMailSignature.EMailSignatureFiles.FirstOrDefault(emsf => emsf.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.HtmlFile);
                }

                // A signature with no file of the requested type ends up here. The catch below
                // logs it and rethrows it to the caller.
                if (file == null)
                    throw new Exception("Could not extract file");

                return Path.GetDirectoryName(UnifiedSignatureClientFileStore.Instance.GetLocalEmailSignatureFileFullName(file));
            }
            catch (Exception e)
            {
                Logger.Instance.WriteException(e, Prefix, EventSeverity.Error);
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// Retrieve email signature HTML from local database
        /// </summary>
        /// <param name="eMailSignatureTemplate"></param>
        /// <returns></returns>
        public string GetXtraBannerEmailSignatureHtml(EMailSignature eMailSignatureTemplate)
        {
            const string Prefix = "GetXtraBannerEmailSignatureHtml: ";

            try
            {
                // A null argument is handled like every other failure here: the catch logs it and
                // the method returns null.
                if (eMailSignatureTemplate == null)
                    throw new Exception("Email Signature is null.");

                Logger.Instance.WriteToLogFile(string.Format("{0}Trying to extract email signature with GUID {1} from the local database.", Prefix, eMailSignatureTemplate.EMailSignatureItemId));

                // A new context is built from the client connection string on each call and
                // disposed when the using block ends.
                using (UnifiedSignatureClientContext context = new UnifiedSignatureClientContext(UnifiedSignatureClientFileStore.Instance.ConstructClientConnectionString()))
                {
                    //Look for the email signature
                    DbSet<UnifiedSignatureClientEMailSignature> emailSignatures = context.ClientEMailSignatures;

                    // The language and file collections are loaded together with the signature, so
                    // EMailSignatureFiles can be read below without further queries. The signature
                    // is matched by the template's EMailSignatureItemId, and only the first match
                    // is used.
                    EMailSignature eMailSignature = emailSignatures.Where(ems => ems.EMailSignatureItemId == eMailSignatureTemplate.EMailSignatureItemId).Include(emsl => emsl.EMailSignatureLanguage).Include(emsf => emsf.EMailSignatureFiles).FirstOrDefault();

                    if (eMailSignature == null)
                        throw new Exception(string.Format("{0}Could not find requested email signature with GUID {1}.", Prefix, eMailSignatureTemplate.EMailSignatureItemId));

                    Logger.Instance.WriteToLogFile(string.Format("{0}Email Signature with GUID {1} was found.", Prefix, eMailSignature.EMailSignatureItemId));
                    Logger.Instance.WriteToLogFile(string.Format("{0}Trying to locate email signature HTML file.", Prefix));

                    // Only the first HTML file entry is read, even if the signature lists more
                    // than one.
                    EMailSignatureFile html = eMailSignature.EMailSignatureFiles.FirstOrDefault(emsf => emsf.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.HtmlFile);

                    if (html == null)
                        throw new Exception(string.Format("{0}Could not find HTML file in the eMailSignature object {1}.", Prefix, eMailSignature));

                    Logger.Instance.WriteToLogFile(string.Format("{0}Trying to read HTML content.", Prefix));

                    string htmlContent = UnifiedEMailSignatureFileStore.Instance.ReadEmailSignatureFile(html);

                    // An empty file counts as a failure, the same as a missing one.
                    if (string.IsNullOrEmpty(htmlContent))
                        throw new Exception(string.Format("{0}Could not read the HTML content of the file {1}.", Prefix, html.EMailSignatureFileName));

                    // The directory of the HTML file is worked out only to be written to the log.
                    string htmlPath = Path.GetDirectoryName(UnifiedSignatureClientFileStore.Instance.GetLocalEmailSignatureFileFullName(html));

                    Logger.Instance.WriteToLogFile(string.Format("{0}HTML file path is {1}.", Prefix, htmlPath));

                    Logger.Instance.WriteToLogFile(string.Format("{0}Looking for image files.", Prefix));

                    //check if there are images to this external email signature
                    EMailSignatureFile image = eMailSignature.EMailSignatureFiles.FirstOrDefault(a => a.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.ImageFile);

                    // Stays empty when the signature has no image file, and is logged when one
                    // exists.
                    string imagesPath = string.Empty;

                    if (image != null)
                    {
                        imagesPath = Path.GetDirectoryName(UnifiedSignatureClientFileStore.Instance.GetLocalEmailSignatureFileFullName(image));
                        Logger.Instance.WriteToLogFile(string.Format("{0}Images file path is {1}.", Prefix, imagesPath));
                    }
                    else
                    {
                        Logger.Instance.WriteToLogFile(string.Format("{0}No images were found in this eMailSignature.", Prefix));
                    }

                    Logger.Instance.WriteToLogFile(string.Format("{0}Trying to extract HTML file content.", Prefix));

                    // The content is set on the loaded entity, then replaced by the inner banner
                    // HTML. SaveChanges is never called here, so the stored record does not
                    // change.
                    eMailSignature.EMailSignatureUserHtml = htmlContent;

                    if (string.IsNullOrEmpty(eMailSignature.EMailSignatureUserHtml))
                        throw new Exception("HTML context could not be extracted from file");

                    // GetXtraBannerInnerHtml receives the whole file content, and its result is
                    // the value returned to the caller.
                    eMailSignature.EMailSignatureUserHtml = UnifiedEMailSignatureFileStore.Instance.GetXtraBannerInnerHtml(eMailSignature.EMailSignatureUserHtml);

                    return eMailSignature.EMailSignatureUserHtml;
                }
            }
            catch (Exception e)
            {
                Logger.Instance.WriteException(e, Prefix);
                // Callers get null for any failure, whether the input was null, the record was
                // missing, or the file was absent, unreadable or empty.
                return null;
            }
        }

        #region Service Operations

        /// <summary>
        /// Restart Service
        /// </summary>
        public UnifiedSignatureServiceOperationStatus RestartService()
        {
            const string Prefix = "RestartService: ";

            try
            {
                Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Client Restart requested.", Prefix));

                //Restart the service client
                UnifiedSignatureClient.Instance.Dispose();
                // Dispose must come before Warmup so the old channel is torn down before a new one
                // is opened on the same singleton.
                UnifiedSignatureClient.Instance.Warmup();

                // The subscription is checked on the restarted client. A failure here still leaves
                // it running but returns Failure.
                if (!UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection(Prefix))
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // The restart-completed status is sent only after the subscription check passes. A
                // failed check skips it and returns Failure.
                SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.ServiceRestartCompleted);

                Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Client Restart completed.", Prefix));

                return UnifiedSignatureServiceOperationStatus.Success;
            }
            catch (Exception e)
            {
                Logger.Instance.WriteException(e, Prefix, EventSeverity.Error);
                // Exceptions are not rethrown. Every failure, including one during Dispose or
                // Warmup, comes back as Failure.
                return UnifiedSignatureServiceOperationStatus.Failure;
            }
        }
        #endregion

        #region Update service

        /// <summary>
        /// Aprove the update service
        /// </summary>
        /// <returns></returns>
        public UnifiedSignatureServiceOperationResponse ApproveUnifiedSignatureServiceClient(Guid unifiedSignatureServiceClientGuid)
        {
            const string Prefix = "ApproveUnifiedSignatureServiceClient: ";

            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Client Approval requested.", Prefix));

            try
            {
                //Check if the client is subscribed
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection(Prefix);

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // Sends this client's own Guid together with the Guid of the client to approve.
                // The service's response is returned unchanged.
                return ServiceClient.ApproveUnifiedSignatureServiceClient(ClientGuid, unifiedSignatureServiceClientGuid);

            }
            catch (Exception e)
            {
                Logger.Instance.WriteException(e, Prefix);
                // The Failure response carries the exception message, so callers can see why the
                // call did not reach the service or why it failed.
                return UnifiedSignatureServiceOperationResponse.Create(UnifiedSignatureServiceOperationStatus.Failure, e.Message);
            }
        }

        /// <summary>
        /// Block the update service
        /// </summary>
        /// <returns></returns>
        public UnifiedSignatureServiceOperationResponse BlockUnifiedSignatureServiceClient(Guid unifiedSignatureServiceClientGuid)
        {
            const string Prefix = "BlockUnifiedSignatureServiceClient: ";

            Logger.Instance.WriteToLogFile(string.Format("{0} Unified Signature Service Client Block requested.", Prefix));

            try
            {
                //Check if the client is subscribed
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection(Prefix);

                if (ClientGuid == Guid.Empty)
                    throw new Exception("Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                // Passes this client's Guid and the target client's Guid, returning the service's
                // response as is.
                return ServiceClient.BlockUnifiedSignatureServiceClient(ClientGuid, unifiedSignatureServiceClientGuid);
            }
            catch (Exception e)
            {
                Logger.Instance.WriteException(e, Prefix);
                // Failures come back as a Failure response holding the exception message, not as
                // an exception.
                return UnifiedSignatureServiceOperationResponse.Create(UnifiedSignatureServiceOperationStatus.Failure, e.Message);
            }
        }

        #endregion
    }
}
