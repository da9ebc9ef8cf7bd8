namespace LordeTro.UnifiedSignature.Service.Models
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using LordeTro.Shared.Infrastructure;
    using LordeTro.Shared.Infrastructure.Helpers;
    using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

    /// <summary>
    /// Unified email signature file storage provider.
    /// Builds file repository as a sub directory in the repository base path /LordeTroEMailSignatures/ServiceEmailSignatures
    /// </summary>
    internal sealed class UnifiedEMailSignatureFileStore
    {
        #region Fields

        /// <summary>
        /// Base folder location for all service based files.
        /// </summary>
        private const string ServiceBasePath = "LordeTroEMailSignatures";

        /// <summary>
        /// Local file storage location
        /// </summary>
        private const string EmailSignaturesFolderName = "ServiceEmailSignatures";

        /// <summary>
        ///  The Unified service file store here.
        /// </summary>
        private readonly string _basePath;

        /// <summary>
        /// Synchronization lock for this singleton class. Single lock for both instantiation and storage operations.
        /// </summary>
        private static readonly object SyncRoot = new object();

        /// <summary>
        /// Singleton instance
        /// </summary>
        private static volatile UnifiedEMailSignatureFileStore _instance;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="UnifiedEMailSignatureFileStore"/> class. 
        /// Set the base repository path and provisions the folders of every stored email signature.
        /// Defaults to common application data folder in the user's machine. 
        /// System.Environment.SpecialFolder.CommonApplicationData   Could be overriden by environment variable :
        /// LordeTroSignaturesBasePath i.e. D: or C:\SignaturesTest.
        /// This enables separate file store for testing or through a virtual directory.
        /// </summary>
        private UnifiedEMailSignatureFileStore()
        {
            // Any failure here, from the database load or from folder creation, is logged as
            // critical and rethrown. Instance then never assigns _instance, so the next access to
            // Instance runs this constructor again.
            try
            {
                List<EMailSignature> eMailSignatures;

                // The signatures are read into memory and the context is disposed before any disk
                // work begins. The two Include calls load the language eagerly, and
                // ProvisionSignature needs it to build each folder name.
                using (var emailContext = new Classes.UnifiedEMailSignatureContext())
                {
                    eMailSignatures = emailContext.EMailSignatures.Include(ems => ems.EMailSignatureLanguage)
                        .Include(ems => ems.EMailSignatureFiles).ToList();
                }

                // The environment variable takes precedence over the common application data
                // folder. Path.Combine stops a doubled separator, so "D:\" and "D:" both become
                // "D:\Northwind Traders".
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("LordeTroSignaturesBasePath")))
                {
                    this._basePath =
                        Path.Combine(Environment.GetEnvironmentVariable("LordeTroSignaturesBasePath"), "Northwind Traders");
                }
                else
                {
                    this._basePath =
                        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Northwind Traders");
                }

                if (!Directory.Exists(this._basePath))
                {
                    Directory.CreateDirectory(this._basePath);
                }

                // This creates the folders for every stored signature at start-up, so later reads
                // find the expected folder layout. The folders are created only if missing, and
                // existing files are never touched.
                foreach (var eMailSignature in eMailSignatures)
                {
                    this.ProvisionSignature(eMailSignature);
                }
            }
            catch (Exception exception)
            {
                // The exception is rethrown after logging, so the caller of Instance sees the
                // original error.
                Logger.Instance.WriteException(exception, $"{nameof(UnifiedEMailSignatureFileStore)}: ", EventSeverity.Critical);
                throw;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Singleton Repoitory reference
        /// </summary>
        internal static UnifiedEMailSignatureFileStore Instance
        {
            get
            {
                // This is double-checked locking. The field is volatile so that a thread skipping
                // the lock sees a fully built instance. The same SyncRoot also serialises every
                // file operation, so construction and storage calls never overlap.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            _instance = new UnifiedEMailSignatureFileStore();
                        }
                    }
                }

                return _instance;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Gets the email signature file path
        /// </summary>
        /// <param name="eMailSignatureName">
        /// Name of the email signature.
        /// </param>
        /// <param name="eMailSignatureLanguageCode">
        /// Language code of the email signature.
        /// </param>
        /// <returns>
        /// Returns the folder path of email signature.
        /// </returns>
        private string GetEmailSignatureFilePath(string eMailSignatureName, string eMailSignatureLanguageCode)
        {
            // The layout is
            // basePath\LordeTroEMailSignatures\ServiceEmailSignatures\<name>_<language>. For
            // example, "Sales" with "en" gives ...\ServiceEmailSignatures\Sales_en.
            var eMailSignaturesFolderPath = Path.Combine(this._basePath, ServiceBasePath, EmailSignaturesFolderName);

            // The signature name and language code come from the caller. Resolving the path inside
            // the folder rejects values such as "..\x" that would leave the signatures folder.
            return GetPathInsideFolder(
                eMailSignaturesFolderPath,
                Path.Combine(eMailSignaturesFolderPath, $"{ eMailSignatureName }_{eMailSignatureLanguageCode}"));
        }

        /// <summary>
        /// Resolves a path and ensures that it lies below the given folder.
        /// </summary>
        /// <param name="folderPath">The folder the path has to stay in.</param>
        /// <param name="path">The path to resolve.</param>
        /// <returns>The full path.</returns>
        private static string GetPathInsideFolder(string folderPath, string path)
        {
            // A separator is appended so that the prefix test matches whole folder names only. For
            // example, C:\a\b\ does not prefix C:\a\bc\file, whereas C:\a\b would.
            var fullFolderPath = Path.GetFullPath(folderPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar)
                + Path.DirectorySeparatorChar;
            // GetFullPath collapses ".." and "." segments, so the check below compares the real
            // target and not the raw text.
            var fullPath = Path.GetFullPath(path);

            // The comparison ignores case because Windows paths are case-insensitive.
            if (!fullPath.StartsWith(fullFolderPath, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("The path lies outside the email signature folder.");
            }

            return fullPath;
        }

        /// <summary>
        /// Method creates the folder and sub folder of an email signature if they are missing
        /// </summary>
        /// <param name="eMailSignature">
        /// The email signature.
        /// </param>
        private void ProvisionSignature(EMailSignature eMailSignature)
        {
            try
            {
                // This must match the path built by GetEmailSignatureFilePath, or provisioned
                // folders and looked-up folders will differ.
                var eMailSignatureFilePath = Path.Combine(
                    this._basePath,
                    ServiceBasePath,
                    EmailSignaturesFolderName,
                    $"{ eMailSignature.EMailSignatureName }_{eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode}");

                if (!Directory.Exists(eMailSignatureFilePath))
                {
                    Directory.CreateDirectory(eMailSignatureFilePath);
                }

                // The sub folder repeats the signature folder's name inside itself, for example
                // Sales_en\Sales_en. Every isSubFolder path in this class uses that same nesting.
                var eMailSignatureSubFolderPath = Path.Combine(
                    eMailSignatureFilePath,
                    $"{ eMailSignature.EMailSignatureName }_{eMailSignature.EMailSignatureLanguage.EMailSignatueLanguageCode}");

                if (!Directory.Exists(eMailSignatureSubFolderPath))
                {
                    Directory.CreateDirectory(eMailSignatureSubFolderPath);
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, $"{nameof(this.ProvisionSignature)}: ", EventSeverity.Critical);
                throw;
            }
        }

        /// <summary>
        /// Saves file in repository. Defaults to common application data folder in the user's machine. 
        /// System.Environment.SpecialFolder.CommonApplicationData   Could be overriden by environment variable :
        /// LordeTroSignaturesBasePath i.e. D: or C:\SignaturesTest.
        /// This enables separate file store for testing or through a virtual directory.
        /// </summary>
        /// <param name="eMailSignatureName">
        /// Name of the email signature
        /// </param>
        /// <param name="eMailSignatureLanguageCode">
        /// Language code of the email signature
        /// </param>
        /// <param name="eMailSignatureFileName">
        /// The name of the email signature file
        /// </param>
        /// <param name="isSubFolder">
        /// True for sub folder
        /// </param>
        /// <param name="startAtByte">
        /// (optional) The start point if resuming a failed/stopped file transfer.
        /// </param>
        /// <param name="contentStream">The stream of bytes to be saved as file.</param>
        /// <param name="fileLength">File length to save at specified location.</param>
        internal void SaveEmailSignatureFile(
            string eMailSignatureName,
            string eMailSignatureLanguageCode,
            string eMailSignatureFileName,
            bool isSubFolder,
            Stream contentStream,
            long fileLength,
            long startAtByte = 0)
        {
            try
            {
                if (string.IsNullOrEmpty(eMailSignatureName))
                {
                    throw new Exception("An email signature name cannot be null or empty.");
                }

                if (string.IsNullOrEmpty(eMailSignatureFileName))
                {
                    throw new Exception("An email signature's file's name cannot be empty.");
                }

                if (contentStream == null)
                {
                    throw new Exception("An email signature's file's content cannot be empty.");
                }

                // The path work and the write both happen under the shared lock, so only one save,
                // read or query runs at a time across the whole store.
                lock (SyncRoot)
                {
                    var eMailSignatureFilePath = this.GetEmailSignatureFilePath(eMailSignatureName, eMailSignatureLanguageCode);
                    // Each level is checked separately: the subfolder must stay under the
                    // signature folder, and the file must stay under whichever folder it targets.
                    var eMailSignatureSubFolderPath = GetPathInsideFolder(
                        eMailSignatureFilePath,
                        Path.Combine(eMailSignatureFilePath, $"{eMailSignatureName}_{eMailSignatureLanguageCode}"));

                    var filepath = !isSubFolder ? GetPathInsideFolder(eMailSignatureFilePath, Path.Combine(eMailSignatureFilePath, eMailSignatureFileName)) : 
                        GetPathInsideFolder(eMailSignatureSubFolderPath, Path.Combine(eMailSignatureSubFolderPath, eMailSignatureFileName));
                    
                    if (!Directory.Exists(isSubFolder ? eMailSignatureSubFolderPath : eMailSignatureFilePath))
                    {
                        // CreateDirectory also creates missing parents, so creating the sub folder
                        // creates the signature folder as well.
                        Directory.CreateDirectory(eMailSignatureSubFolderPath);
                    }
                    
                    Logger.Instance.WriteToLogFile($"{nameof(SaveEmailSignatureFile)}: " + $"Saving uploaded file of size {fileLength}", EventSeverity.Debug);

                    var fileInfo = new FileInfo(filepath);

                    // By default a save truncates any existing file. It appends only when the file
                    // already exists and a non-zero startAtByte asks to resume.
                    var fileMode = FileMode.Create;

                    if (fileInfo.Exists && startAtByte != 0)
                    {
                        // Resuming is refused when the file already has the full length, because
                        // the transfer is treated as already finished.
                        if (fileInfo.Length == fileLength)
                        {
                            throw new Exception("A file with that name and size already exists in that location.");
                        }

                        Logger.Instance.WriteToLogFile($"{nameof(SaveEmailSignatureFile)}: " + $"Attempting to resume file transfer for existing file {fileInfo.Name}, current size: {fileInfo.Length} required size: {fileLength}", EventSeverity.Debug);
                        fileMode = FileMode.Append;
                    }

                    // FileShare.None keeps other handles from reading a half-written file during
                    // the upload.
                    using (var outStream = new FileStream(filepath, fileMode, FileAccess.Write, FileShare.None))
                    {
                        try
                        {
                            if (fileMode == FileMode.Append)
                            {
                                // The resume offset is expected to equal the bytes already on
                                // disk. Writing then continues from that position.
                                outStream.Seek(startAtByte, SeekOrigin.Begin);
                            }

                            // The buffer is the remaining length capped at 8192. For example, with
                            // fileLength 5000 and startAtByte 0 the buffer is 5000 bytes, and with
                            // fileLength 100000 it is 8192. A remaining length of zero gives an
                            // empty buffer, so Read returns 0 and nothing is written.
                            var bufferLength = Math.Min((int)(fileLength - startAtByte), 8192);
                            var buffer = new byte[bufferLength];
                            int bytesRead;
                            // The loop runs until the source stream reports end of stream. It does
                            // not stop at fileLength, so the stream content decides the final
                            // size.
                            while ((bytesRead = contentStream.Read(buffer, 0, bufferLength)) > 0)
                            {
                                Logger.Instance.WriteToLogFile($"{nameof(SaveEmailSignatureFile)}: " + $"Uploading file {fileInfo.Name}: {outStream.Length}/{fileLength}", EventSeverity.Debug);

                                outStream.Write(buffer, 0, bytesRead);
                            }

                            outStream.Close();
                            // The content stream is closed here and in both finally blocks, so the
                            // caller must not reuse it after calling this method.
                            contentStream.Close();
                        }
                        catch (Exception exception)
                        {
                            Logger.Instance.WriteException(exception, $"{nameof(SaveEmailSignatureFile)}: ", EventSeverity.Error); 
                            throw;
                        }
                        finally
                        {
                            outStream.Close();
                            contentStream.Close();
                        }
                    }

                    Logger.Instance.WriteToLogFile($"{nameof(SaveEmailSignatureFile)}: " + $"Completed uploading file of size {fileLength}", EventSeverity.Debug);
                } 
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, $"{nameof(this.SaveEmailSignatureFile)}: ");
                throw;
            }
            finally
            {
                // The null-conditional is needed because this finally block also runs when the
                // null check above throws.
                contentStream?.Close();
            }
        }

        /// <summary>
        /// Opens a file in repository for reading
        /// </summary>
        /// <param name="eMailSignatureName">
        /// Name of the email signature
        /// </param>
        /// <param name="eMailSignatureLanguageCode">
        /// Language code of the email signature
        /// </param>
        /// <param name="eMailSignatureFileName">
        /// The e m signature file name.
        /// </param>
        /// <param name="isSubFolder">
        /// True for sub folder.
        /// </param>
        /// <param name="startAtByte">
        /// (optional) The start point if resuming a failed/stopped file transfer.
        /// </param>
        /// <returns>
        /// File stream from email signature file in service.
        /// </returns>
        internal Stream ReadEmailSignatureFile(
            string eMailSignatureName,
            string eMailSignatureLanguageCode,
            string eMailSignatureFileName,
            bool isSubFolder,
            long startAtByte = 0)
        {
            try
            {
                if (string.IsNullOrEmpty(eMailSignatureName))
                {
                    throw new Exception("An email signature name cannot be null or empty.");
                }

                if (string.IsNullOrEmpty(eMailSignatureFileName))
                {
                    throw new Exception("An email signature's file's name cannot be empty.");
                }

                lock (SyncRoot)
                {
                    var eMailSignatureFolderPath = this.GetEmailSignatureFilePath(eMailSignatureName, eMailSignatureLanguageCode);
                    // This resolves the folder the same way SaveEmailSignatureFile does, so a file
                    // saved with a given isSubFolder value is found with the same value.
                    var eMailSignatureBaseFolderPath = !isSubFolder ? eMailSignatureFolderPath
                        : GetPathInsideFolder(eMailSignatureFolderPath, Path.Combine(eMailSignatureFolderPath, $"{eMailSignatureName}_{eMailSignatureLanguageCode}"));
                    var filePath = GetPathInsideFolder(eMailSignatureBaseFolderPath, Path.Combine(eMailSignatureBaseFolderPath, eMailSignatureFileName));

                    var fileInfo = new FileInfo(filePath);

                    // A missing file is reported as FileNotFoundException carrying the requested
                    // file name, rather than letting the FileStream constructor fail.
                    if (!fileInfo.Exists)
                    {
                        throw new FileNotFoundException("Email Signature File not found.", eMailSignatureFileName);
                    }

                    // The open stream is returned to the caller, who owns it and must dispose it.
                    // The lock is released on return, and FileShare.Read lets other readers open
                    // the file meanwhile.
                    var inStream = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    // The seek skips bytes the client already has when it resumes a download.
                    inStream.Seek(startAtByte, SeekOrigin.Begin);

                    return inStream;
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, $"{nameof(this.ReadEmailSignatureFile)}: ");
                throw;
            }
        }
        
        /// <summary>
        /// Reads file contents from email signature file instance
        /// </summary>
        /// <param name="eMailSignatureFile">
        /// The email signature file.
        /// </param>
        /// <returns>
        /// Content of the email signature file.
        /// </returns>
        /// <exception cref="FileNotFoundException">
        /// Thrown when a File Not Found error condition occurs.
        /// </exception>
        /// <exception cref="Common.Classes.InvalidEMailSignatureFileException">
        /// Thrown when an Invalid EMail Signature File error condition occurs.
        /// </exception>
        internal string ReadEmailSignatureFile(EMailSignatureFile eMailSignatureFile)
        {
            try
            {
                // The file description is validated before any path is built from its properties.
                if (!EMailSignatureFile.IsValid(eMailSignatureFile, false))
                {
                    throw new Common.Classes.InvalidEMailSignatureFileException();
                }

                lock (SyncRoot)
                {
                    var eMailSignatureFolderPath = this.GetEmailSignatureFilePath(eMailSignatureFile.EMailSignatureName, eMailSignatureFile.EMailSignatureLanguageCode);
                    var eMailSignatureBaseFolderPath = !eMailSignatureFile.EMailSignatureIsSubFolder ? eMailSignatureFolderPath
                        : GetPathInsideFolder(eMailSignatureFolderPath, Path.Combine(eMailSignatureFolderPath, $"{eMailSignatureFile.EMailSignatureName}_{eMailSignatureFile.EMailSignatureLanguageCode}"));
                    var filePath = GetPathInsideFolder(eMailSignatureBaseFolderPath, Path.Combine(eMailSignatureBaseFolderPath, eMailSignatureFile.EMailSignatureFileName));

                    var fileInfo = new FileInfo(filePath);

                    if (!fileInfo.Exists)
                    {
                        throw new FileNotFoundException("Email Signature File not found.", eMailSignatureFile.EMailSignatureFileName);
                    }

                    // The whole file is read while the lock is held, so no save can interleave
                    // with the read.
                    return File.ReadAllText(fileInfo.FullName);
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, $"{nameof(this.ReadEmailSignatureFile)}: ");
                throw;
            }
        }

        /// <summary>
        /// Provides an Md5Hash from a file...if not found an empty string
        /// </summary>
        /// <param name="eMailSignatureName">
        /// Name of the email signature
        /// </param>
        /// <param name="eMailSignatureLanguageCode">
        /// Language code of the email signature
        /// </param>
        /// <param name="eMailSignatureFileName">
        /// The e m signature file name.
        /// </param>
        /// <param name="isSubFolder">
        /// True for sub folder.
        /// </param>
        /// <returns>
        /// A string.
        /// </returns>
        internal string GetEmailSignatureFileMd5Hash(
            string eMailSignatureName,
            string eMailSignatureLanguageCode,
            string eMailSignatureFileName,
            bool isSubFolder)
        {
            try
            {
                if (string.IsNullOrEmpty(eMailSignatureName))
                {
                    throw new Exception("An email signature name cannot be null or empty.");
                }

                if (string.IsNullOrEmpty(eMailSignatureFileName))
                {
                    throw new Exception("An email signature's file's name cannot be empty.");
                }

                lock (SyncRoot)
                {
                    var eMailSignatureFolderPath = this.GetEmailSignatureFilePath(eMailSignatureName, eMailSignatureLanguageCode);
                    var eMailSignatureFilePath =
                        !isSubFolder ? eMailSignatureFolderPath
                        : GetPathInsideFolder(eMailSignatureFolderPath, Path.Combine(eMailSignatureFolderPath, $"{eMailSignatureName}_{eMailSignatureLanguageCode}"));

                    var filepath = GetPathInsideFolder(eMailSignatureFilePath, Path.Combine(eMailSignatureFilePath, eMailSignatureFileName));
                    
                    // This query creates the target folder as a side effect when the folder is
                    // missing.
                    if (!Directory.Exists(eMailSignatureFilePath))
                    {
                        Directory.CreateDirectory(eMailSignatureFilePath);
                    }

                    Logger.Instance.WriteToLogFile($"{nameof(this.GetEmailSignatureFileMd5Hash)}: " + $"Searching for file at {filepath}", EventSeverity.Debug);

                    var fileInfo = new FileInfo(filepath);

                    // A missing file yields an empty string and not an exception, so callers must
                    // treat an empty hash as "not present".
                    return fileInfo.Exists ? General.GetFileMd5Hash(filepath) : string.Empty; 
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, $"{nameof(this.GetEmailSignatureFileMd5Hash)}: ");
                throw;
            }
        }

        /// <summary>
        /// Provides the file length...if not found zero size since the storage doesnt know about the 
        /// actual move happening on the client system.
        /// </summary>
        /// <param name="eMailSignatureName">
        /// Name of the email signature
        /// </param>
        /// <param name="eMailSignatureLanguageCode">
        /// Language code of the email signature
        /// </param>
        /// <param name="eMailSignatureFileName">
        /// The e m signature file name.
        /// </param>
        /// <param name="isSubFolder">
        /// True for sub folder.
        /// </param>
        /// <returns>
        /// A long.
        /// </returns>
        internal long GetEmailSignatureFileLength(
            string eMailSignatureName,
            string eMailSignatureLanguageCode,
            string eMailSignatureFileName,
            bool isSubFolder)
        {
            try
            {
                if (string.IsNullOrEmpty(eMailSignatureName))
                {
                    throw new Exception("An email signature name cannot be null or empty.");
                }

                if (string.IsNullOrEmpty(eMailSignatureFileName))
                {
                    throw new Exception("An email signature's file's name cannot be empty.");
                }

                lock (SyncRoot)
                {
                    var eMailSignatureFolderPath = this.GetEmailSignatureFilePath(eMailSignatureName, eMailSignatureLanguageCode);
                    var eMailSignatureFilePath =
                        !isSubFolder ? eMailSignatureFolderPath
                        : GetPathInsideFolder(eMailSignatureFolderPath, Path.Combine(eMailSignatureFolderPath, $"{eMailSignatureName}_{eMailSignatureLanguageCode}"));

                    var filepath = GetPathInsideFolder(eMailSignatureFilePath, Path.Combine(eMailSignatureFilePath, eMailSignatureFileName));
                    
                    if (!Directory.Exists(eMailSignatureFilePath))
                    {
                        Directory.CreateDirectory(eMailSignatureFilePath);
                    }

                    // The log prefix here differs from the method name. Search for
                    // "FindEmailSignatureFile" to find these entries.
                    Logger.Instance.WriteToLogFile("FindEmailSignatureFile: " + $"Searching for file at {filepath}", EventSeverity.Debug);

                    var fileInfo = new FileInfo(filepath);

                    // A missing file reports length 0. An upload for a missing file therefore
                    // starts at byte 0 and uses FileMode.Create.
                    return fileInfo.Exists ? fileInfo.Length : 0;
                }
            }
            catch (Exception exception)
            {
                Logger.Instance.WriteException(exception, "FindEmailSignatureFile: ");
                throw;
            }
        }

        /// <summary>
        /// Method copies signature template files across.
        /// </summary>
        internal void CopyTemplatesFiles()
        {
            var signatureTemplateFolderName = "SignatureTemplates";
            
            // The templates are read from the SignatureTemplates folder beside the executing
            // assembly.
            string sourcePath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), signatureTemplateFolderName);

            string destinationPath = Path.Combine(this._basePath, ServiceBasePath, EmailSignaturesFolderName);

            // Directories are created before files are copied, so every target folder exists when
            // File.Copy runs.
            foreach (string dirPath in Directory.GetDirectories(sourcePath, "*", SearchOption.AllDirectories))
            {
                // Replace swaps the source root for the destination root to mirror the relative
                // structure. For example, <exe>\SignatureTemplates\A\x.htm maps to
                // ...\ServiceEmailSignatures\A\x.htm.
                Directory.CreateDirectory(dirPath.Replace(sourcePath, destinationPath));
            }

            foreach (string newPath in Directory.GetFiles(sourcePath, "*.*", SearchOption.AllDirectories))
            {
                // The overwrite flag replaces existing files with the shipped templates on every
                // call.
                File.Copy(newPath, newPath.Replace(sourcePath, destinationPath), true);
            }
        }

        #endregion
    }
}
