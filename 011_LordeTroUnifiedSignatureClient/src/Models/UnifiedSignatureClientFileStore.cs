using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.IO;
using System.Linq;
using System.Text;
using LordeTro.Shared.Infrastructure;
using LordeTro.Shared.Infrastructure.Helpers;
using LordeTro.UnifiedSignature.Client.Classes;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.UnifiedSignature.Common.Models.FileIO;
using LordeTro.UnifiedSignature.Common.Models.Status;
using LordeTro.Signatures.Common.Classes;

namespace LordeTro.UnifiedSignature.Client.Models
{
    /// <summary>
    /// Client The Email Signature Store. Singleton implementation.
    /// </summary>
    internal sealed class UnifiedSignatureClientFileStore
    {
        /// <summary>
        /// The root folder to user to save email signature and information
        /// </summary>
        private const string ServiceBasePath = @"LordeTroEMailSignatures";

        /// <summary>
        /// The type of client calling the service to retrieve the email signature.
        /// Clients are identified by the host name to resolve the type of the email signature.
        /// </summary>
        private string _emailSignaturesFolderName = "OtherClientEmailSignatures";

        /// <summary>
        /// Private constructor of the singleton.
        /// </summary>
        private UnifiedSignatureClientFileStore()
        {
            try
            {
                // Creating the unified email signature store.
                Logger.Instance.WriteToLogFile(
                    "UnifiedSignatureClientFileStore: Initializing Unified Signature Client local Email Signatures Store.",
                    EventSeverity.Information);

                // Resolve the location to cache email signatures.
                if (!string.IsNullOrEmpty(
                        Environment.GetEnvironmentVariable("LordeTroSignaturesBasePath")))
                {
                    _basePath = Path.Combine(
                        Environment.GetEnvironmentVariable("LordeTroSignaturesBasePath").TrimEnd('\\'),
                        "U-BTech Solutions LTD");
                }
                else
                {
                    // By default store all locally downloaded signatures under the common application data.
                    _basePath = Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData)
                            .TrimEnd('\\'),
                        "U-BTech Solutions LTD");
                }
                
                // By default store all locally downloaded signatures for Outlook under the current user profile signatures appdata roaming.
                _signaturesBasePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData).TrimEnd('\\'), "Microsoft", "Signatures");

                if (!Directory.Exists(_basePath))
                    Directory.CreateDirectory(_basePath);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex,
                    "UnifiedSignatureClientFileStore: ", EventSeverity.Error);
            }
        }

        /// <summary>
        /// Synchronizes the instantiation of the unified email signature client store.
        /// </summary>
        private static readonly object SyncRoot = new Object();

        /// <summary>
        /// Identifier of the type of unified email signature client.
        /// </summary>
        internal string UnifiedSignatureClientType
        {
            get
            {
                return _emailSignaturesFolderName;
            }
            set
            {
                _emailSignaturesFolderName = value.Replace(" ", "");
            }
        }

        /// <summary>
        /// The singleton reference implementation.
        /// </summary>
        public static UnifiedSignatureClientFileStore Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            UnifiedSignatureClientFileStore localInstance = new UnifiedSignatureClientFileStore();
                            _instance = localInstance;
                        }
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// The singleton instance.
        /// </summary>
        private static volatile UnifiedSignatureClientFileStore _instance;

        /// <summary>
        /// Base path for the email signature file store.
        /// </summary>
        private readonly string _basePath;

        /// <summary>
        /// Base path for the Outlook Email Signature file store.
        /// </summary>
        private readonly string _signaturesBasePath;

        /// <summary>
        /// Downloads a unified email signature from the email signature service to the local file store.
        /// Will resume download if download fail environment failure or blocked communications.
        /// </summary>
        /// <param name="eMailSignature">The unified email signature to download from the service to the local machine.</param>
        /// <param name="overWriteClientFile">Overwrite the client existing copy of the file if already located.</param>
        /// <param name="supportResume">Should this method support resume download, in case of failure if prior partial download already located its files.</param>
        /// <returns></returns>
        internal UnifiedSignatureServiceOperationResponse DownloadEMailSignature(
            EMailSignature eMailSignature,
            bool overWriteClientFile = false,
            bool supportResume = true)
        {
            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("DownloadEMailSignature: ");
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureFileTransferServiceConnection("DownloadEMailSignature: ");

                if (UnifiedSignatureClient.Instance.UnifiedSignatureServiceClientInformation == null || Guid.Empty == UnifiedSignatureClient.Instance.UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationId)
                    throw new Exception(
                        "Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                //call to verify correctness of file specified.
                if (!EMailSignature.IsValid(eMailSignature))
                    throw new ArgumentException();

                //create the repository folder, if not already was created.
                UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureDownloadStarted);

                string eMailSignaturesPath = Path.Combine(_basePath, ServiceBasePath, _emailSignaturesFolderName);

                if (!Directory.Exists(eMailSignaturesPath))
                {
                    Directory.CreateDirectory(eMailSignaturesPath);
                }

                // Log the beginning of the process.
                Logger.Instance.WriteToLogFile(
                    $"DownloadEMailSignature: Starting to email signature {eMailSignature.EMailSignatureItemId} with name {eMailSignature.EMailSignatureName} containing {eMailSignature.EMailSignatureFiles.Count} file(s).",
                    EventSeverity.Information);

                // All email signatures will be downloaded by the UnifiedSignatureServiceClient to the client machine.
                foreach (
                    EMailSignatureFile eMailSignatureFile in
                        eMailSignature.EMailSignatureFiles.OrderBy(emsf => emsf.EMailSignatureFileType)
                    )
                {
                    // Log the start of file download.
                    Logger.Instance.WriteToLogFile(
                        $"DownloadEMailSignature: Downloading email signature file {eMailSignatureFile.EMailSignatureFileName} from email signature {eMailSignature.EMailSignatureItemId} with name {eMailSignature.EMailSignatureName}.",
                        EventSeverity.Information);

                    // Start the download
                    UnifiedSignatureServiceOperationResponse downloadResponse =
                        this.DownloadEmailSignatureFile(eMailSignatureFile, overWriteClientFile, supportResume);

                    // If an error occurred while downloading the file escalate the error and resume later.
                    if (downloadResponse.UnifiedSignatureServiceOperationResponseOperationStatus != UnifiedSignatureServiceOperationStatus.Success)
                        throw new Exception(downloadResponse.UnifiedSignatureServiceOperationResponseOperationResult);
                }

                // Log the end of download process with success.
                Logger.Instance.WriteToLogFile(
                    $"DownloadEMailSignature: Completed downloading {eMailSignature.EMailSignatureFiles.Count} file(s) in email signature {eMailSignature.EMailSignatureItemId} with name {eMailSignature.EMailSignatureName}.",
                    EventSeverity.Information);

                UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureDownloadCompleted);

                return new UnifiedSignatureServiceOperationResponse(
                    UnifiedSignatureServiceOperationStatus.Success,
                    "");
            }
            catch (Exception ex)
            {
                UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureDownloadFailed);

                Logger.Instance.WriteException(ex,
                    "DownloadEMailSignature: ", EventSeverity.Error);
                return new UnifiedSignatureServiceOperationResponse(
                    UnifiedSignatureServiceOperationStatus.Failure,
                    ex.Message);
            }
        }

        /// <summary>
        /// Resolves the full local URI to a locally downloaded email signature file.
        /// </summary>
        /// <param name="eMailSignatureFile">Email signature file to resolve to local URI.</param>
        /// <returns>String representing the local full URI to the file, empty is an error occurred or file name is not locally available.</returns>
        internal string GetLocalEmailSignatureFileFullName(EMailSignatureFile eMailSignatureFile)
        {
            string eMailSignatureFileFullName;
            try
            {
                // Log the search beginning
                Logger.Instance.WriteToLogFile($"GetLocalEmailSignatureFileFullName: Getting full file name for file GUID {eMailSignatureFile.EMailSignatureItemId} and email signature GUID {eMailSignatureFile.EMailSignatureId} with name {eMailSignatureFile.EMailSignatureName}",
                    EventSeverity.Information);

                // Verify the file we need to get the URI for
                if (!EMailSignatureFile.IsValid(eMailSignatureFile))
                    throw new ArgumentException();

                // Resolve the email signature cache path
                if (eMailSignatureFile.EMailSignatureIsSubFolder)
                {
                    eMailSignatureFileFullName = Path.Combine(new[]
                    {
                        _basePath,
                        ServiceBasePath,
                        _emailSignaturesFolderName,
                        $"{eMailSignatureFile.EMailSignatureName}_{eMailSignatureFile.EMailSignatureLanguageCode}",
                        $"{eMailSignatureFile.EMailSignatureName}_{eMailSignatureFile.EMailSignatureLanguageCode}"
                    });
                }
                else
                {
                    eMailSignatureFileFullName = Path.Combine(
                        _basePath,
                        ServiceBasePath,
                        _emailSignaturesFolderName,
                        $"{eMailSignatureFile.EMailSignatureName}_{eMailSignatureFile.EMailSignatureLanguageCode}");
                }

                // Build the full file name.
                var fileFullName = Path.Combine(
                    eMailSignatureFileFullName,
                    eMailSignatureFile.EMailSignatureFileName
                    );

                // Checking if the file exists - just for logging purposes
                FileInfo eMailSignatureFileInfo = new FileInfo(fileFullName);

                // Log completion
                Logger.Instance.WriteToLogFile($"GetLocalEmailSignatureFileFullName:  Resolved full file name for file GUID {eMailSignatureFile.EMailSignatureItemId} and email signature GUID {eMailSignatureFile.EMailSignatureId} with name {eMailSignatureFile.EMailSignatureName} > {fileFullName}. File exists: {eMailSignatureFileInfo.Exists}",
                    EventSeverity.Information);

                return fileFullName;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex,
                    "GetLocalEmailSignatureFileFullName: ", EventSeverity.Error);
                return string.Empty;
            }
        }

        /// <summary>
        /// Copies a given local file directory to a target local file directory.
        /// </summary>
        /// <param name="sourceDirectoryPath">Source directory to copy, must exist and be local.</param>
        /// <param name="targetDirectoryPath">Target directory to copy, will be created if doesn't exists.</param>
        /// <param name="copyRecursive">Should recursive copy copy also the directory file structure (sub directories) or just content of current directory. Default is true.</param>
        internal void DirectoryCopy(string sourceDirectoryPath, string targetDirectoryPath, bool copyRecursive = true)
        {
            // Log
            Logger.Instance.WriteToLogFile("DirectoryCopy:  Unified Signature Service Copy Directory starting.",
                EventSeverity.Information);

            try
            {
                // Validate the input parameters.
                if (string.IsNullOrEmpty(sourceDirectoryPath) || string.IsNullOrEmpty(targetDirectoryPath))
                    throw new Exception("Source Directory and Target Directory paths must be provided and cannot be null or empty.");

                // Start the copy operation
                Logger.Instance.WriteToLogFile($"DirectoryCopy:  Unified Signature Service Copy Directory from {sourceDirectoryPath} to {targetDirectoryPath}, recursively: {copyRecursive}.",
                    EventSeverity.Information);

                FileIo.CopyFolder(sourceDirectoryPath, targetDirectoryPath, copyRecursive, true);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex,
                    "DirectoryCopy: ", EventSeverity.Error);
            }
        }

        /// <summary>
        /// Cleans a directory from files that are last accessed older than the TimeSpan argument.
        /// </summary>
        /// <param name="targetDirectoryPath">Full URI to Target Directory. must exist, will throw exception otherwise.</param>
        /// <param name="lastAccessed">Time range from UTCNow to clean files last accessed.</param>
        /// <param name="deleteRecursive">Flag to recursively delete sub folders and their files.</param>
        internal void CleanOldEmailSignatureFiles(string targetDirectoryPath, TimeSpan lastAccessed, bool deleteRecursive = true)
        {
            // Log
            Logger.Instance.WriteToLogFile("CleanOldEmailSignatureFiles:  Unified Signature Service Directory Cleaning starting.",
                EventSeverity.Information);

            try
            {
                if (string.IsNullOrEmpty(targetDirectoryPath))
                    throw new Exception("Target Directory path must be provided and cannot be null or empty.");

                // Log
                Logger.Instance.WriteToLogFile($"CleanOldEmailSignatureFiles:  Unified Signature Service Directory Cleaning folder {targetDirectoryPath}, recursively: {deleteRecursive}.",
                    EventSeverity.Information);

                var currentDirectory = new DirectoryInfo(targetDirectoryPath);

                if (!currentDirectory.Exists)
                    throw new DirectoryNotFoundException(
                        "Target directory does not exist or could not be found: "
                        + targetDirectoryPath);

                DirectoryInfo[] subDirs = currentDirectory.GetDirectories();

                foreach (FileInfo file in currentDirectory.GetFiles())
                {
                    if (!file.Exists)
                        continue;

                    if (file.LastAccessTimeUtc <
                        DateTime.UtcNow.Subtract(lastAccessed))
                    {
                        // Log
                        Logger.Instance.WriteToLogFile($"CleanOldEmailSignatureFiles:  Unified Signature Service deleting file {file.FullName} accessed last {file.LastAccessTime}.",
                            EventSeverity.Information);
                        file.Delete();
                    }
                }

                if (!deleteRecursive)
                    return;

                foreach (DirectoryInfo subDir in subDirs)
                {
                    if (!subDir.Exists)
                        continue;

                    if (subDir.LastAccessTimeUtc <
                        DateTime.UtcNow.Subtract(lastAccessed))
                    {
                        // Log
                        Logger.Instance.WriteToLogFile($"CleanOldEmailSignatureFiles:  Unified Signature Service delete folder {subDir.FullName} accessed last {subDir.LastAccessTime}.",
                            EventSeverity.Information);
                        subDir.Delete(true);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex,
                    "CleanOldEmailSignatureFiles: ", EventSeverity.Error);
            }
        }

        /// <summary>
        /// Deletes a cached email signature from client cache. 
        /// This method should be used as part of the process to resolve an error of a last signature.
        /// </summary>
        /// <param name="eMailSignature">Email signature to delete.</param>
        /// <returns></returns>
        internal bool DeleteCachedEmailSignatureFromClient(EMailSignature eMailSignature)
        {
            try
            {
                // Make sure that the email signature objects to copy is of a valid type.
                if (!EMailSignature.IsValid(eMailSignature))
                    throw new ArgumentException();

                // Build the path to the typed client store
                string eMailSignaturesPath = Path.Combine(
                    _basePath,
                    ServiceBasePath,
                    _emailSignaturesFolderName);

                // If not exists there is nothing we need to do - all work done.
                if (!Directory.Exists(eMailSignaturesPath))
                    return true;

                Logger.Instance.WriteToLogFile($"DeleteCachedEmailSignatureFromClientCache: Building path for locally stored email signature {eMailSignature.EMailSignatureName} with GUID {eMailSignature.EMailSignatureItemId}.",
                    EventSeverity.Information);

                // Build the full local path to the specific email signature within the typed client store
                string localCachedEmailSignatureTargetPath = Path.Combine(
                    eMailSignaturesPath,
                    $"{eMailSignature.EMailSignatureName}_{eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode}");

                // If not exists there is nothing we need to do - all work done.
                if (!Directory.Exists(localCachedEmailSignatureTargetPath))
                    return true;

                Directory.Delete(localCachedEmailSignatureTargetPath, true);

                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex,
                    "DeleteCachedEmailSignatureFromClientCache: ", EventSeverity.Error);
                return false;
            }
        }

        /// <summary>
        /// Compares an existing local email signature to a remote email signature to validate it is synchronized.
        /// </summary>
        /// <param name="remoteEMailSignature"></param>
        /// <param name="localClientEMailSignature"></param>
        /// <returns>True if signatures are different and processing should continue. False if signatures are synchronized and processing should terminated.</returns>
        internal bool CompareLocalRemoteEmailSignatures(
            EMailSignature remoteEMailSignature, 
            UnifiedSignatureClientEMailSignature localClientEMailSignature)
        {
            try
            {
                if(!EMailSignature.IsValid(remoteEMailSignature) || !EMailSignature.IsValid(localClientEMailSignature))
                    throw new ArgumentException();

                // Compare the change time and update sequence number
                if (!remoteEMailSignature.IsChanged(
                    localClientEMailSignature.EMailSignatureItemLastChanged,
                    localClientEMailSignature.EMailSignatureItemUsn))
                    return false;

                // Remove the outdated local signature now.
                using (
                    UnifiedSignatureClientContext db =
                        new UnifiedSignatureClientContext(this.ConstructClientConnectionString()))
                {
                    Logger.Instance.WriteToLogFile($"CompareLocalRemoteEmailSignatures: Existing email signature with name {localClientEMailSignature.EMailSignatureName} and GUID {localClientEMailSignature.EMailSignatureItemId} was different from the one in the service.",
                        EventSeverity.Information);

                    // Attach the local signature to the context
                    UnifiedSignatureClientEMailSignature oldEmailSignature = db.ClientEMailSignatures.Attach(localClientEMailSignature);

                    // Mark the entity object as deleted.
                    ((IObjectContextAdapter)db).ObjectContext.DeleteObject(localClientEMailSignature);

                    // Ensure all changes are persisted in the local cache.
                    db.ChangeTracker.DetectChanges();

                    // Persist the deletion to the local store
                    int recordsDeleted = db.SaveChanges();

                    Logger.Instance.WriteToLogFile($"CompareLocalRemoteEmailSignatures: Replacing email signature with name {localClientEMailSignature.EMailSignatureName} and GUID {localClientEMailSignature.EMailSignatureItemId} with newer service configuration.",
                        EventSeverity.Information);

                    return true; //continue processing - remote and local are different.
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex,
                    "CompareLocalRemoteEmailSignatures: ", EventSeverity.Error);

                return true; //continue process in case of error as well. When we don't know - just continue the package it validation.
            }
        }

        /// <summary>
        /// Configures the local email client to use cached version of the downloaded email signature.
        /// </summary>
        /// <param name="eMailSignature">Email signature to configure.</param>
        /// <returns></returns>
        internal UnifiedSignatureServiceOperationResponse ConfigureEMailSignature(
            EMailSignature eMailSignature)
        {
            try
            {
                if (!EMailSignature.IsValid(eMailSignature))
                    throw new ArgumentException();

                // Log the request.
                Logger.Instance.WriteToLogFile($"ConfigureEMailSignature: Requested configuration for email signature {eMailSignature.EMailSignatureName} with GUID {eMailSignature.EMailSignatureItemId}.",
                    EventSeverity.Information);

                if (string.IsNullOrEmpty(eMailSignature.EMailSignatureUserHtml))
                    throw new Exception("Email Signature did not contain any valid HTML code for the current user.");

                // Open signature store to perform update
                using (
                    UnifiedSignatureClientContext db =
                        new UnifiedSignatureClientContext(this.ConstructClientConnectionString()))
                {
                    // Get the existing email signature to reconfigure from the Signature Client Store.
                    var oldEmailSignature =
                        db.ClientEMailSignatures.Where(
                            uscems => uscems.EMailSignatureItemId == eMailSignature.EMailSignatureItemId)
                            .Include(uscemsl => uscemsl.EMailSignatureLanguage)
                            .Include(uscemsf => uscemsf.EMailSignatureFiles).FirstOrDefault();

                    if (oldEmailSignature == null)
                        throw new ArgumentException();

                    // Log the configuration initialization.
                    Logger.Instance.WriteToLogFile($"ConfigureEMailSignature: Staring to configure email signature {eMailSignature.EMailSignatureName} with GUID {eMailSignature.EMailSignatureItemId} containing {eMailSignature.EMailSignatureFiles.Count} files.",
                        EventSeverity.Information);

                    // Attach the old email signature object to the entity data context.
                    UnifiedSignatureClientEMailSignature eMailSignatureToDelete =
                        db.ClientEMailSignatures.Attach(oldEmailSignature);

                    // Copy the signature to the mail client's signatures location; an empty path
                    // means it was not downloaded locally.
                    if (string.IsNullOrEmpty(this.CopyEmailSignatureToEmailSignaturesLocation(eMailSignature)))
                        throw new Exception(
                            "Email Signature was not downloaded locally to the unified signature service client.");

                    // Mark the signature as verified.
                    oldEmailSignature.IsEmailSignatureDownloaded = true;

                    // Check if now the signature should be configured for the current user.
                    if (eMailSignature.EMailSignatureConfigureForNewEmails || eMailSignature.EMailSignatureConfigureForReplyForward)
                    {
                        // Update the configuration flag for the signature.
                        oldEmailSignature.IsEmailSignatureConfigured = GlobalFunctions.RegisterEmailSignature(eMailSignature);

                        // Update the signature status.
                        oldEmailSignature.RemovalStatus =
                            UnifiedSignatureServiceClientStatus.NotApplicable;

                        // Update the signature target status.
                        oldEmailSignature.ConfigurationStatus =
                            UnifiedSignatureServiceClientStatus.EmailSignatureConfigurationSucceeded;
                    }

                    // Ensure all changes are persisted in the local cache.
                    db.ChangeTracker.DetectChanges();

                    // Persist the changes to the local store
                    int recordsSaved = db.SaveChanges();
                }

                UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureConfigurationSucceeded);

                return new UnifiedSignatureServiceOperationResponse(
                    UnifiedSignatureServiceOperationStatus.Success,
                    "");
            }
            catch (Exception ex)
            {
                UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureConfigurationFailed);

                Logger.Instance.WriteException(ex,
                    "ConfigureEMailSignature: ", EventSeverity.Error);
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, ex.Message);
            }
        }

        /// <summary>
        /// Unconfigures the local email client to use the last cached version of the email signature.
        /// </summary>
        /// <param name="eMailSignature">Email signature to unconfigure.</param>
        /// <returns></returns>
        internal UnifiedSignatureServiceOperationResponse UnConfigureEmailSignature(
            EMailSignature eMailSignature)
        {
            try
            {
                if (!EMailSignature.IsValid(eMailSignature))
                    throw new ArgumentException();

                // Log the request.
                Logger.Instance.WriteToLogFile($"UnConfigureEmailSignature: Requested unconfiguration for email signature {eMailSignature.EMailSignatureName} with GUID {eMailSignature.EMailSignatureItemId}.",
                    EventSeverity.Information);

                // Update the local signature store now.
                using (
                    UnifiedSignatureClientContext db =
                        new UnifiedSignatureClientContext(this.ConstructClientConnectionString()))
                {
                    // Get the existing email signature to reconfigure from the Signature Client Store.
                    var oldEmailSignature =
                        db.ClientEMailSignatures.Where(
                            uscems => uscems.EMailSignatureItemId == eMailSignature.EMailSignatureItemId)
                            .Include(uscemsl => uscemsl.EMailSignatureLanguage)
                            .Include(uscemsf => uscemsf.EMailSignatureFiles).FirstOrDefault();

                    if (oldEmailSignature == null)
                        throw new ArgumentException();

                    // Log the configuration initialization.
                    Logger.Instance.WriteToLogFile($"UnConfigureEmailSignature: Staring to unconfigure email signature {eMailSignature.EMailSignatureName} with GUID {eMailSignature.EMailSignatureItemId} containing {eMailSignature.EMailSignatureFiles.Count} files.",
                        EventSeverity.Information);

                    // Attach the old email signature object to the entity data context.
                    UnifiedSignatureClientEMailSignature eMailSignatureToDelete =
                        db.ClientEMailSignatures.Attach(oldEmailSignature);

                    // Check if removing a signature that is configured here at all.
                    if (oldEmailSignature.IsEmailSignatureConfigured)
                    {
                        // Remove the installed files from the mail client's signatures location.
                        if (this.DeleteEmailSignatureFromClient(eMailSignature))
                        {
                            // Clear the removal status for this package
                            oldEmailSignature.RemovalStatus = UnifiedSignatureServiceClientStatus.EmailSignatureRemovalSucceeded;
                        }

                        // Remove the signature from the mail profiles and policies.
                        if (GlobalFunctions.UnRegisterEmailSignature(eMailSignature))
                        {
                            // Turn off the configuration for this package
                            oldEmailSignature.IsEmailSignatureConfigured = false;

                            // Package not deployed anymore.
                            oldEmailSignature.RemovalStatus =
                                UnifiedSignatureServiceClientStatus.EmailSignatureRemovalSucceeded;

                            // Move to config state for future deployment retrys.
                            oldEmailSignature.ConfigurationStatus =
                                UnifiedSignatureServiceClientStatus.Updating;
                        }
                    }

                    // Ensure all changes are persisted in the local cache.
                    db.ChangeTracker.DetectChanges();

                    // Persist the changes to the local store
                    int recordsSaved = db.SaveChanges();
                }

                UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureRemovalSucceeded);

                return new UnifiedSignatureServiceOperationResponse(
                    UnifiedSignatureServiceOperationStatus.Success,
                    "");
            }
            catch (Exception ex)
            {
                UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(
                    UnifiedSignatureServiceClientStatus.EmailSignatureRemovalFailed);

                Logger.Instance.WriteException(ex,
                    "UnConfigureEmailSignature: ", EventSeverity.Error);
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure, ex.Message);
            }
        }
        
        /// <summary>
        /// Verifies the service download package had been successfully downloaded to the client.
        /// </summary>
        /// <param name="remoteEmailSignatureToVerify">Download package to verify it is downloaded correctly.</param>
        /// <param name="localEmailSignatureToVerify">Local download package to verify it is downloaded correctly.</param>
        /// <returns></returns>
        internal UnifiedSignatureServiceOperationResponse VerifyDownloadedEMailSignature(
            EMailSignature remoteEmailSignatureToVerify,
            EMailSignature localEmailSignatureToVerify)
        {
            try
            {
                if (!EMailSignature.IsValid(remoteEmailSignatureToVerify) || !EMailSignature.IsValid(localEmailSignatureToVerify))
                    throw new ArgumentException();

                using (
                    UnifiedSignatureClientContext db =
                        new UnifiedSignatureClientContext(this.ConstructClientConnectionString()))
                {
                    //locate the signature in the cache.
                    var eMailSignature =
                        db.ClientEMailSignatures.AsNoTracking().Where(
                            uscems => uscems.EMailSignatureItemId == localEmailSignatureToVerify.EMailSignatureItemId)
                            .Include(uscemsl => uscemsl.EMailSignatureLanguage)
                            .Include(uscemsf => uscemsf.EMailSignatureFiles).FirstOrDefault();

                    if (eMailSignature == null)
                        throw new ArgumentException();

                    Logger.Instance.WriteToLogFile($"VerifyDownloadedEMailSignature: Requested verification for email signature {eMailSignature.EMailSignatureName} with GUID {eMailSignature.EMailSignatureItemId}.",
                        EventSeverity.Information);

                    // Verify the identical package signature size.
                    if (remoteEmailSignatureToVerify.EMailSignatureTotalLength !=
                        eMailSignature.EMailSignatureTotalLength)
                    {
                        Logger.Instance.WriteToLogFile($"VerifyDownloadedEMailSignature: Email Signature {eMailSignature.EMailSignatureName} with GUID {eMailSignature.EMailSignatureItemId} has a package size of {remoteEmailSignatureToVerify.EMailSignatureTotalLength} which is different than local package size {eMailSignature.EMailSignatureTotalLength}. Will purge and re-download.",
                            EventSeverity.Information);

                        // Call to transfer the email signature file
                        var downloadEMailSignatureFilingOperationResponse = this.DownloadEMailSignature(eMailSignature, true);

                        // Failure - stop here.
                        if (downloadEMailSignatureFilingOperationResponse.UnifiedSignatureServiceOperationResponseOperationStatus !=
                            UnifiedSignatureServiceOperationStatus.Success)
                        {
                            Logger.Instance.WriteToLogFile($"VerifyDownloadedEMailSignature: Re-Download after verification failed for email signature {eMailSignature.EMailSignatureName} with GUID {eMailSignature.EMailSignatureItemId}.\n\r{downloadEMailSignatureFilingOperationResponse.UnifiedSignatureServiceOperationResponseOperationResult}",
                                EventSeverity.Information);
                            UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureDownloadFailed);
                            return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure,
                                UnifiedSignatureServiceClientStatus.EmailSignatureDownloadFailed.GetEnumDescription());
                        }

                        Logger.Instance.WriteToLogFile($"VerifyDownloadedEMailSignature: Email Signature {eMailSignature.EMailSignatureName} with GUID {eMailSignature.EMailSignatureItemId} was re-downloaded successfully.",
                            EventSeverity.Information);

                        db.ClientEMailSignatures.Attach(eMailSignature);

                        // Set the signature length in the client data store.
                        eMailSignature.EMailSignatureTotalLength =
                            remoteEmailSignatureToVerify.EMailSignatureTotalLength;

                        // Mark the signature as verified.
                        eMailSignature.IsEmailSignatureDownloaded = true;

                        // Ensure all changes are persisted in the local cache.
                        db.ChangeTracker.DetectChanges();

                        // Persist the changes to the local store
                        int recordsUpdated = db.SaveChanges();

                        UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureDownloadCompleted);

                        return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success,
                            UnifiedSignatureServiceClientStatus.EmailSignatureDownloadCompleted.GetEnumDescription());
                    }

                    UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.EmailSignatureDownloadCompleted);
                    return new UnifiedSignatureServiceOperationResponse(
                        UnifiedSignatureServiceOperationStatus.Success,
                        UnifiedSignatureServiceClientStatus.EmailSignatureDownloadCompleted.GetEnumDescription());
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex,
                    "VerifyDownloadedEMailSignature: ", EventSeverity.Error);

                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure,
                    ex.Message);
            }
        }

        /// <summary>
        /// Constructs the Unified Signature Service Client Store Connection string.
        /// </summary>
        /// <returns></returns>
        internal string ConstructClientConnectionString()
        {
            string eMailSignaturesPath = Path.Combine(_basePath, ServiceBasePath, _emailSignaturesFolderName);

            if (!Directory.Exists(eMailSignaturesPath))
            {
                var folderInfo = Directory.CreateDirectory(eMailSignaturesPath);
            }

            return string.Format(@"Data Source={0}\{1}.sdf;Max Database Size=4091", eMailSignaturesPath, _emailSignaturesFolderName);
        }
        
        /// <summary>
        /// Clean the email signature files associated with an email signature from the local target directory.
        /// </summary>
        /// <param name="eMailSignature">Email signature to delete.</param>
        private bool DeleteEmailSignatureFromClient(EMailSignature eMailSignature)
        {
            try
            {
                // Log the request.
                Logger.Instance.WriteToLogFile($"DeleteCachedEmailSignatureFromClient: Requested deletion for email signature {eMailSignature.EMailSignatureItemId} with name {eMailSignature.EMailSignatureName}",
                    EventSeverity.Information);

                // Make sure that the email signature object is of a valid type.
                if (!EMailSignature.IsValid(eMailSignature))
                    throw new ArgumentException();

                // Build the full local path to the specific email signature within the signatures location
                string localCachedEmailSignatureTargetPath = Path.Combine(
                    _signaturesBasePath,
                    $"{eMailSignature.EMailSignatureName}_{eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode}");

                if (!Directory.Exists(localCachedEmailSignatureTargetPath))
                    return true;

                // Log the request.
                Logger.Instance.WriteToLogFile($"DeleteCachedEmailSignatureFromClient: Storage location for email signature {eMailSignature.EMailSignatureItemId} with name {eMailSignature.EMailSignatureName} is {_signaturesBasePath}",
                    EventSeverity.Information);

                Directory.Delete(localCachedEmailSignatureTargetPath, true);

                // Delete the other unnecessary files.
                foreach (EMailSignatureFile eMailSignatureFile in eMailSignature.EMailSignatureFiles.Where(emsf => emsf.EMailSignatureIsSubFolder == false))
                {
                    var fileName = Path.Combine(
                        _signaturesBasePath,
                        eMailSignatureFile.EMailSignatureFileName);

                    File.Delete(fileName);

                    if (eMailSignatureFile.EMailSignatureFileType ==
                        UnifiedSignatureServiceEmailSignatureFileType.HtmlFile)
                    {
                        File.Delete(Path.ChangeExtension(fileName, "rtf"));
                        File.Delete(Path.ChangeExtension(fileName, "txt"));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex,
                    "DeleteCachedEmailSignatureFromClient: ", EventSeverity.Error);
                return false;
            }
        }

        /// <summary>
        /// Copies an email signature and related files to an Email Signatures user location.
        /// </summary>
        /// <param name="eMailSignature">The Email Signature object to copy to the Email Signatures user location.</param>
        private string CopyEmailSignatureToEmailSignaturesLocation(EMailSignature eMailSignature)
        {
            try
            {
                // Log the request.
                Logger.Instance.WriteToLogFile($"CopyEmailSignatureToEmailSignaturesLocation: Requested extraction for email signature {eMailSignature.EMailSignatureItemId} with name {eMailSignature.EMailSignatureName}",
                    EventSeverity.Information);

                // Make sure that the email signature objects to copy is of a valid type.
                if (!EMailSignature.IsValid(eMailSignature))
                    throw new ArgumentException();

                // Log the request.
                Logger.Instance.WriteToLogFile($"CopyEmailSignatureToEmailSignaturesLocation: Storage location for email signature {eMailSignature.EMailSignatureItemId} with name {eMailSignature.EMailSignatureName} will be {_signaturesBasePath}",
                    EventSeverity.Information);

                // Build the full local path to the specific email signature within the typed client store
                string localCachedEmailSignatureSourcePath = Path.Combine(
                    _basePath,
                    ServiceBasePath,
                    _emailSignaturesFolderName,
                    $"{eMailSignature.EMailSignatureName}_{eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode}");

                if (!Directory.Exists(localCachedEmailSignatureSourcePath))
                    throw new Exception(
                        "Email Signature was not downloaded locally to the unified signature service client.");

                if (Directory.Exists(_signaturesBasePath))
                {
                    if (UnifiedSignatureClient.Instance.UnifiedSignatureServiceDeleteExistingSignatures)
                    {
                        Directory.Delete(_signaturesBasePath, true);
                        Directory.CreateDirectory(_signaturesBasePath);
                    }
                }

                Directory.CreateDirectory(
                    Path.Combine(_signaturesBasePath, $"{eMailSignature.EMailSignatureName}_{eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode}"));

                // Copy every file of the signature and convert the HTML signature.
                foreach (var eMailSignatureFile in eMailSignature.EMailSignatureFiles.OrderBy(emsf => emsf.EMailSignatureFileType))
                {
                    string localCachedSignatureFile = this.GetLocalEmailSignatureFileFullName(eMailSignatureFile);

                    string localSignatureFile;

                    // For fonts use a different path
                    if (eMailSignatureFile.EMailSignatureIsSubFolder)
                    {
                        localSignatureFile = Path.Combine(
                            _signaturesBasePath,
                            $"{eMailSignature.EMailSignatureName}_{eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode}",
                            eMailSignatureFile.EMailSignatureFileName);
                    }
                    else
                    {
                        localSignatureFile = Path.Combine(
                            _signaturesBasePath,
                            eMailSignatureFile.EMailSignatureFileName);
                    }

                    // Copy the local cache file to the local signatures target file.
                    File.Copy(localCachedSignatureFile, localSignatureFile, true);

                    // Verify we do not work with empty signature.
                    if (!string.IsNullOrEmpty(eMailSignature.EMailSignatureUserHtml))
                    {
                        // Also covert the HTML signature to RTF.
                        if (eMailSignatureFile.EMailSignatureFileType ==
                            UnifiedSignatureServiceEmailSignatureFileType.HtmlFile)
                        {
                            // The user's signature refers to its files relative to the signatures
                            // location they were copied to above, so it is installed as it is.
                            string normalizedSignature =
                                eMailSignature.EMailSignatureUserHtml;

                            if (!string.IsNullOrEmpty(normalizedSignature))
                            {
                                // The installed HTML is the user's signature, placeholders filled in.
                                File.WriteAllText(localSignatureFile, normalizedSignature);

                                SautinSoft.HtmlToRtf converter = new SautinSoft.HtmlToRtf();
                                // Enter your serial key for the component:
                                converter.Serial = Properties.Settings.Default.HtmlToRtfSerial;
                                converter.BaseURL = _signaturesBasePath;

                                //Convert HTML to Outlook
                                converter.OutputFormat =
                                    SautinSoft.HtmlToRtf.eOutputFormat.PlainText;
                                string txt = converter.ConvertString(normalizedSignature).Trim();
                                File.WriteAllText(Path.ChangeExtension(localSignatureFile, ".txt"), txt,
                                    Encoding.Unicode);

                                //Convert HTML to RTF
                                converter.OutputFormat =
                                    SautinSoft.HtmlToRtf.eOutputFormat.RTF;
                                converter.ConvertStringToFile(normalizedSignature,
                                    Path.ChangeExtension(localSignatureFile, ".rtf"));
                            }
                        }
                    }
                }

                return Path.Combine(
                    _signaturesBasePath,
                    string.Format("{0}_{1}",
                        eMailSignature.EMailSignatureName,
                        eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode));
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex,
                    "CopyEmailSignatureToEmailSignaturesLocation: ", EventSeverity.Error);

                return string.Empty;
            }
        }

        /// <summary>
        /// Downloads an individual email signature file from the unified email signature service.
        /// The method access the service to check if the file already exist in the service
        /// and also supports resume download which enables it to be used in an error recovery situation.
        /// </summary>
        /// <param name="eMailSignatureFile">A reference to the individual email signature file to download.</param>
        /// <param name="overWriteClientFile">Overwrite the client existing copy of the file if already located.</param>
        /// <param name="supportResume">Should this method support resume download, in case of failure if prior partial download already located its files.</param>
        private UnifiedSignatureServiceOperationResponse DownloadEmailSignatureFile(
            EMailSignatureFile eMailSignatureFile,
            bool overWriteClientFile = false,
            bool supportResume = true)
        {
            try
            {
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureServiceConnection("DownloadEmailSignatureFile: ");
                UnifiedSignatureClient.Instance.ValidateUnifiedSignatureFileTransferServiceConnection("DownloadEmailSignatureFile: ");

                if (UnifiedSignatureClient.Instance.UnifiedSignatureServiceClientInformation == null || Guid.Empty == UnifiedSignatureClient.Instance.UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationId)
                    throw new Exception(
                        "Unified Signature Service Client did not subscribe and was not assigned a unique identifer.");

                //call to verify correctness of file specified.
                if (!EMailSignatureFile.IsValid(eMailSignatureFile))
                    throw new ArgumentException();

                //create the repository folder.
                string eMailSignaturesPath = Path.Combine(
                    _basePath,
                    ServiceBasePath,
                    _emailSignaturesFolderName);

                if (!Directory.Exists(eMailSignaturesPath))
                {
                    var folderInfo = Directory.CreateDirectory(eMailSignaturesPath);
                }

                // Log the building of the client path
                Logger.Instance.WriteToLogFile($"DownloadEmailSignatureFile: Building path for locally stored email signature file {eMailSignatureFile.EMailSignatureFileName} in signature {eMailSignatureFile.EMailSignatureName} with language {eMailSignatureFile.EMailSignatureLanguageCode}",
                   EventSeverity.Information);

                // Create a folder per email signature file
                string localSignatureTargetPath;

                // Resolve the email signature cache path
                if (eMailSignatureFile.EMailSignatureIsSubFolder)
                {
                    localSignatureTargetPath = Path.Combine(new[]
                    {
                        _basePath,
                        ServiceBasePath,
                        _emailSignaturesFolderName,
                        $"{eMailSignatureFile.EMailSignatureName}_{eMailSignatureFile.EMailSignatureLanguageCode}",
                        $"{eMailSignatureFile.EMailSignatureName}_{eMailSignatureFile.EMailSignatureLanguageCode}"
                    });
                }
                else
                {
                    localSignatureTargetPath = Path.Combine(
                        _basePath,
                        ServiceBasePath,
                        _emailSignaturesFolderName,
                        $"{eMailSignatureFile.EMailSignatureName}_{eMailSignatureFile.EMailSignatureLanguageCode}");
                }

                if (!Directory.Exists(localSignatureTargetPath))
                {
                    Directory.CreateDirectory(localSignatureTargetPath);
                }

                // Request from the service the metadata of the file.
                long partialPackageLength = UnifiedSignatureClient.Instance.UnifiedSignatureServiceFileTransferClient.GetServerFileLength(eMailSignatureFile);

                // Log the server file length.
                Logger.Instance.WriteToLogFile($"DownloadEmailSignatureFile: Got server file length {partialPackageLength} for file {eMailSignatureFile.EMailSignatureFileName} in email signature {eMailSignatureFile.EMailSignatureName} with GUID {eMailSignatureFile.EMailSignatureId}",
                    EventSeverity.Information);

                // Build the local file name.
                string localSignatureFileName = Path.Combine(localSignatureTargetPath, eMailSignatureFile.EMailSignatureFileName);

                // Log Resolved file name.
                Logger.Instance.WriteToLogFile($"DownloadEmailSignatureFile: Final path will be {localSignatureFileName} for file {eMailSignatureFile.EMailSignatureFileName} in email signature {eMailSignatureFile.EMailSignatureName} with GUID {eMailSignatureFile.EMailSignatureId}",
                    EventSeverity.Information);

                // The service finds the file by its name relative to its signature folder, the
                // name an upload gave it.
                string eMailSignatureFolderName = $"{eMailSignatureFile.EMailSignatureName}_{eMailSignatureFile.EMailSignatureLanguageCode}";
                var downloadRequest = new EMailSignatureDownloadRequest
                {
                    EMailSignatureDownloadRequestParameters = new EMailSignatureFileTransferParameters
                    {
                        DocumentFullName = eMailSignatureFile.EMailSignatureIsSubFolder
                            ? Path.Combine(eMailSignatureFolderName, eMailSignatureFolderName, eMailSignatureFile.EMailSignatureFileName)
                            : Path.Combine(eMailSignatureFolderName, eMailSignatureFile.EMailSignatureFileName),
                        RemoteFileLength = partialPackageLength,
                        EMailSignatureDocumentWorkspaceGUID = eMailSignatureFile.EMailSignatureId,
                        EMailSignatureDocumentVersionGUID = eMailSignatureFile.EMailSignatureItemId
                    },
                    EMailSignatureDownloadRequestClientInformation = new EMailSignatureFileTransferClientInformation
                    {
                        ClientGUID = UnifiedSignatureClient.Instance.UnifiedSignatureServiceClientInformation.UnifiedSignatureServiceClientInformationId
                    }
                };

                FileInfo signatureFileInfo = new FileInfo(localSignatureFileName);
                // Hash the file if exists locally
                string clientEMailSignatureFileHash = string.Empty;
                if (signatureFileInfo.Exists)
                {
                    clientEMailSignatureFileHash = General.GetFileMd5Hash(localSignatureFileName);
                }

                // Always overwrite except for partial downloads
                if (!overWriteClientFile)
                {
                    if (signatureFileInfo.Exists)
                    {
                        // if same size there is no need to re-download or overwrite this file assume it 
                        if (signatureFileInfo.Length == partialPackageLength)
                        {
                            if (string.CompareOrdinal(clientEMailSignatureFileHash,
                                    eMailSignatureFile.EMailSignatureFileMd5Hash) == 0)
                            {
                                // Log the file access.
                                Logger.Instance.WriteToLogFile($"DownloadEmailSignatureFile: A file {localSignatureFileName} already exists with required length {partialPackageLength}. Will not download again.",
                                    EventSeverity.Information);

                                UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.FileDownloadCompleted);

                                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, "");
                            }
                            overWriteClientFile = true;
                        }
                    }
                }
                if (string.CompareOrdinal(clientEMailSignatureFileHash,
                        eMailSignatureFile.EMailSignatureFileMd5Hash) != 0)
                    overWriteClientFile = true;

                //if local file already exists and we have did the previous file transfer but not to its end
                //we need to resume the file transfer, to accomplish that we request the missing segment from the service
                //and append it to the tail end of the local file

                EMailSignatureFileTransferOperationResponse transferOperation;
                Stream resumeStream;
                FileMode fileMode;
                long filePartialPackageDownloaded = 0;
                if (!overWriteClientFile && supportResume &&
                    signatureFileInfo.Exists &&
                    signatureFileInfo.Length > 0 &&
                    signatureFileInfo.Length < partialPackageLength)
                {
                    // Log the resume of a download
                    UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.FileDownloadResumed);

                    // Log the file access.
                    Logger.Instance.WriteToLogFile($"DownloadEmailSignatureFile: A partial file {localSignatureFileName} already exists with length {signatureFileInfo.Length} out of {partialPackageLength}. Resuming download.",
                        EventSeverity.Information);

                    // Resume from the length already stored locally.
                    filePartialPackageDownloaded = signatureFileInfo.Length;

                    downloadRequest.EMailSignatureDownloadRequestStartByte = filePartialPackageDownloaded;
                    EMailSignatureRemoteFileInfo remoteFileInfo =
                        UnifiedSignatureClient.Instance.UnifiedSignatureServiceFileTransferClient.DownloadFile(downloadRequest);
                    transferOperation = remoteFileInfo.EMailSignatureRemoteFileInfoResponse;
                    resumeStream = remoteFileInfo.EMailSignatureRemoteFileInfoFileByteStream;

                    if (transferOperation.EMailSignatureFileTransferOperationResponseResult ==
                        UnifiedSignatureServiceOperationStatus.ServiceOverloaded.GetEnumDescription())
                    {
                        // Report the failed download.
                        UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.FileDownloadFailed);

                        // Log the failure to resume.
                        Logger.Instance.WriteToLogFile($"DownloadEmailSignatureFile: {transferOperation.EMailSignatureFileTransferOperationResponseResult}",
                            EventSeverity.Error);

                        // Exit with failure now.
                        return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure,
                            transferOperation.EMailSignatureFileTransferOperationResponseResult);
                    }

                    if (transferOperation.EMailSignatureFileTransferOperationResponseResult !=
                        UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription())
                    {
                        // The service took a download slot for this call; give it back.
                        UnifiedSignatureClient.Instance.UnifiedSignatureServiceFileTransferClient.DownloadCompleted();

                        // Report the failed download.
                        UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.FileDownloadFailed);

                        // Log the failure to resume.
                        Logger.Instance.WriteToLogFile($"DownloadEmailSignatureFile: {transferOperation.EMailSignatureFileTransferOperationResponseResult}",
                            EventSeverity.Error);

                        // Exit with failure now.
                        return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure,
                            transferOperation.EMailSignatureFileTransferOperationResponseResult);
                    }

                    // Append the remaining data to the local file.
                    fileMode = FileMode.Append;
                }
                else
                {
                    // Start the download.
                    UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.FileDownloadStarted);

                    // Log the file access.
                    Logger.Instance.WriteToLogFile($"DownloadEmailSignatureFile: A file {localSignatureFileName} did not exist. Staring download.",
                        EventSeverity.Information);

                    downloadRequest.EMailSignatureDownloadRequestStartByte = filePartialPackageDownloaded;
                    EMailSignatureRemoteFileInfo remoteFileInfo =
                        UnifiedSignatureClient.Instance.UnifiedSignatureServiceFileTransferClient.DownloadFile(downloadRequest);
                    transferOperation = remoteFileInfo.EMailSignatureRemoteFileInfoResponse;
                    resumeStream = remoteFileInfo.EMailSignatureRemoteFileInfoFileByteStream;

                    if (transferOperation.EMailSignatureFileTransferOperationResponseResult ==
                        UnifiedSignatureServiceOperationStatus.ServiceOverloaded.GetEnumDescription())
                    {
                        // Report the failed download.
                        UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.FileDownloadFailed);

                        // Log the failure.
                        Logger.Instance.WriteToLogFile($"DownloadEmailSignatureFile: {transferOperation.EMailSignatureFileTransferOperationResponseResult}",
                            EventSeverity.Error);

                        // Exit with failure now.
                        return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure,
                            transferOperation.EMailSignatureFileTransferOperationResponseResult);
                    }

                    if (transferOperation.EMailSignatureFileTransferOperationResponseResult !=
                        UnifiedSignatureServiceOperationStatus.Success.GetEnumDescription())
                    {
                        // The service took a download slot for this call; give it back.
                        UnifiedSignatureClient.Instance.UnifiedSignatureServiceFileTransferClient.DownloadCompleted();

                        // Report the failed download.
                        UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.FileDownloadFailed);

                        // Log the failure.
                        Logger.Instance.WriteToLogFile($"DownloadEmailSignatureFile: {transferOperation.EMailSignatureFileTransferOperationResponseResult}",
                            EventSeverity.Error);

                        // Exit with failure now.
                        return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure,
                            transferOperation.EMailSignatureFileTransferOperationResponseResult);
                    }

                    // If resume was not asked but overwrite of the file is needed we simply initialize it.
                    fileMode = FileMode.Create;
                }

                //now time to write the remainder file in the stream to the local file to catch up controller local file to the remote one
                if (resumeStream != null && partialPackageLength > 0)
                {
                    using (resumeStream)
                    {
                        using (
                            FileStream fstream = new FileStream(localSignatureFileName, fileMode,
                                FileAccess.Write, FileShare.None))
                        {
                            try
                            {
                                // Based on resume adjust the offset, else we write from byte 0.
                                if (fileMode == FileMode.Append) // Resume
                                {
                                    var fileSeek = fstream.Seek(signatureFileInfo.Length, SeekOrigin.Begin);
                                }

                                // Initialize an 8kb window to read and write.
                                int bytesToRead = Math.Min((int)(eMailSignatureFile.EMailSignatureFileLength - filePartialPackageDownloaded), 8192);
                                byte[] buffer = new byte[bytesToRead];

                                // Read the downloadable service stream package.
                                int bytesRead;
                                while ((bytesRead = resumeStream.Read(buffer, 0, bytesToRead)) > 0)
                                {
                                    // Log the file access.
                                    Logger.Instance.WriteToLogFile($"DownloadEmailSignatureFile: Downloading file {signatureFileInfo.Name}: {fstream.Length}/{partialPackageLength}",
                                        EventSeverity.Information);

                                    // Write the stream package to the local file.
                                    fstream.Write(buffer, 0, bytesRead);
                                }

                                fstream.Close();
                                resumeStream.Close();

                            }
                            catch (Exception ex)
                            {
                                Logger.Instance.WriteException(ex,
                                    "DownloadEmailSignatureFile: ", EventSeverity.Error);
                            }
                            finally
                            {
                                fstream.Close();
                                resumeStream.Close();
                            }
                        }
                    }


                }

                // Complete the transfer session.
                UnifiedSignatureClient.Instance.UnifiedSignatureServiceFileTransferClient.DownloadCompleted();

                // Report the end of the process.
                UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.FileDownloadCompleted);

                // All good download completed operation.
                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Success, "");
            }
            catch (Exception ex)
            {
                // Report the failed download.
                UnifiedSignatureClientActions.Instance.SendUnifiedSignatureServiceClientStatus(UnifiedSignatureServiceClientStatus.FileDownloadFailed);

                Logger.Instance.WriteException(ex,
                    "DownloadEmailSignatureFile: ", EventSeverity.Error);

                return new UnifiedSignatureServiceOperationResponse(UnifiedSignatureServiceOperationStatus.Failure,
                    ex.Message);
            }
        }

        /// <summary>
        /// Deletes the obsolete files in the local signature location.
        /// </summary>
        /// <param name="baseFolderPath"></param>
        private void DeleteOldSignatureFiles(string baseFolderPath, EMailSignature eMailSignature)
        {
            // Log to trace this operation.
            try
            {
                Logger.Instance.WriteToLogFile($"DeleteOldSignatureFiles: Searching for old signature files to delete in email signature {eMailSignature.EMailSignatureItemId} with name {eMailSignature.EMailSignatureName}.",
                    EventSeverity.Information);

                // Create a local path to the email signature source location.
                string localClientPath = Path.Combine(
                    baseFolderPath,
                    $"{eMailSignature.EMailSignatureName}_{eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode}");

                Logger.Instance.WriteToLogFile($"DeleteOldSignatureFiles: Starting search for old signature files to delete in email signature {eMailSignature.EMailSignatureItemId} with name {eMailSignature.EMailSignatureName} under in the following location: {localClientPath}.",
                    EventSeverity.Information);

                // Get the file list in the locally installed signature in the Outlook Email Signatures store.
                foreach (string file in Directory.GetFiles(localClientPath, "*.*", SearchOption.AllDirectories))
                {
                    FileInfo fileInfo = new FileInfo(file);
                 
                    if (!fileInfo.Exists)
                        continue;

                    // Log the file existence.
                    Logger.Instance.WriteToLogFile($"DeleteOldSignatureFiles: Checking if file {fileInfo.Name} should be included in the signature directory {localClientPath}.",
                        EventSeverity.Information);

                    if (
                        eMailSignature.EMailSignatureFiles.Find(
                            emsf => emsf.EMailSignatureFileName == fileInfo.Name) == null)
                    {
                        Logger.Instance.WriteToLogFile($"DeleteOldSignatureFiles: File {fileInfo.Name} should not be included in the signature directory {localClientPath} and will be deleted.",
                            EventSeverity.Information);

                        fileInfo.Delete();
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex,
                    "DeleteOldSignatureFiles: ", EventSeverity.Error);
            }
        }
    }
}
