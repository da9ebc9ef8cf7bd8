/*
 * Keeps e-mail signature files in a folder tree under a per-machine data directory, and reads,
 * writes, sizes and copies them by type and language culture. A single lazily built instance first
 * loads every signature record from the database with its language and files. It then fixes the
 * data directory and makes one folder per type and culture before any file method can run. Each
 * file operation builds a {type}-{culture} path, where isMove chooses whether the file sits in
 * that folder or in a same-named folder one level deeper, and each checks that the result stays
 * inside the signature tree. The read and write methods hold the same static lock that guards
 * creation, so within the process they run one at a time.
 */
namespace Core
{
    #region

    using System;
    using System.Collections.Generic;
    using System.Data.Entity;
    using System.IO;
    using System.Linq;
    using System.Reflection;

    using LordeTro.Shared.Infrastructure;
    using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
    using LordeTro.UnifiedSignature.Service.Classes;

    #endregion

    /// <summary>
    ///     Class SignatureFileManager.
    /// </summary>
    internal sealed class SignatureFileManager
    {
        #region Constants

        /// <summary>
        ///     The ub tech eMail signatures.
        /// </summary>
        private const string cLordeTroEMailSignatures = "LordeTroEMailSignatures";

        /// <summary>
        ///     The service eMail signatures
        /// </summary>
        private const string cServiceEMailSignatures = "ServiceEmailSignatures";

        /// <summary>
        ///     The root folder of the signature files.
        /// </summary>
        private const string cSignatureRootFolder = "UnifiedSignature";

        /// <summary>
        ///     The sub folder of the signature files.
        /// </summary>
        private const string cSignatureSubFolder = "EMailSignatures";

        #endregion

        #region Fields

        /// <summary>
        ///     The synchronization object.
        /// </summary>
        private static readonly object SyncObject = new object();

        /// <summary>
        ///     The instance.
        /// </summary>
        private static volatile SignatureFileManager mInstance;

        /// <summary>
        ///     The data directory
        /// </summary>
        private readonly string mDataDirectory;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Prevents a default instance of the <see cref="SignatureFileManager" /> class from being created.
        /// </summary>
        private SignatureFileManager()
        {
            // Any failure below, from the database query to folder creation, is logged and
            // rethrown. The constructor then never returns, so Instance leaves its field null and
            // the next access tries the whole setup again.
            try
            {
                //初始化
                List<EMailSignature> aEMailSignatures;
                // The context is disposed right after the query, so Include loads each signature's
                // language and files eagerly, and ToList forces the query to run while the context
                // is still open.
                using (var vUnifiedEMailSignatureContext = new UnifiedEMailSignatureContext())
                {
                    aEMailSignatures =
                        vUnifiedEMailSignatureContext.EMailSignatures.Include(
                            p => p.EMailSignatureLanguage).Include(p => p.EMailSignatureFiles).ToList();
                }
                // A configured data path wins, and an empty or whitespace value falls back to
                // local application data. Either way the same folder-name constant is appended,
                // with a trailing backslash trimmed first, so a configured D:\Data\ ends in
                // exactly one separator before the folder name.
                if (!string.IsNullOrWhiteSpace(EnvironmentConfiguration.Instance.UnifiedSignatureDataPath))
                {
                    this.mDataDirectory = Path.Combine(
                        EnvironmentConfiguration.Instance.UnifiedSignatureDataPath.TrimEnd('\\'),
                        SignatureFileManager.cLordeTroEMailSignatures);
                }
                else
                {
                    // This is the per-user local application data folder, so the resulting
                    // directory depends on the account the process runs under.
                    var vDataPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    this.mDataDirectory = Path.Combine(
                        vDataPath.TrimEnd('\\'),
                        SignatureFileManager.cLordeTroEMailSignatures);
                }
                // CreateDirectory also creates any missing parent folders, so a configured path
                // that does not exist yet is built in full.
                if (!Directory.Exists(this.mDataDirectory))
                {
                    //创建目录
                    Directory.CreateDirectory(this.mDataDirectory);
                }

                // Each record gets one folder pair. Records that share a type and culture map to
                // the same folders, and the Exists checks in Init turn the repeats into no-ops.
                foreach (EMailSignature vEMailSignature in aEMailSignatures)
                {
                    // A signature whose language is null throws inside Init. The exception is
                    // rethrown there and again here, which aborts construction.
                    this.Init(vEMailSignature);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Write(
                    ex,
                    "UnifiedEMailSignatureContext",
                    EventSeverity.Error);
                throw;
            }
        }

        #endregion

        #region Properties

        /// <summary>
        ///     Gets the instance.
        /// </summary>
        /// <value>The instance.</value>
        internal static SignatureFileManager Instance
        {
            get
            {
                // This is double-checked locking. The unlocked null check keeps later reads
                // lock-free, and the volatile field makes a fully constructed instance visible to
                // other threads.
                if (SignatureFileManager.mInstance == null)
                {
                    lock (SignatureFileManager.SyncObject)
                    {
                        // The field is checked again under the lock, so two threads that both saw
                        // null build the instance only once.
                        if (SignatureFileManager.mInstance == null)
                        {
                            // The constructor runs while SyncObject is held, so the file methods,
                            // which lock the same object, wait until the database load and folder
                            // setup have finished.
                            SignatureFileManager.mInstance = new SignatureFileManager();
                        }
                    }
                }

                return SignatureFileManager.mInstance;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Gets the name of the directory.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="languageCulture">The language culture.</param>
        /// <returns>System.String.</returns>
        private string GetDirectoryName(string type, string languageCulture)
        {
            // For example, with data directory D:\d, type Html and culture en-US, this gives
            // D:\d\UnifiedSignature\EMailSignatures\Html-en-US. A null culture formats as empty
            // text and gives a folder named Html-.
            string vSignatureDirectory = Path.Combine(
                this.mDataDirectory,
                SignatureFileManager.cSignatureRootFolder,
                SignatureFileManager.cSignatureSubFolder);
            // The check stops a type or culture that contains .. or a rooted path from leaving the
            // EMailSignatures folder. For example, type ..\..\x resolves above that folder and
            // throws UnauthorizedAccessException.
            return SignatureFileManager.GetPathWithin(
                vSignatureDirectory,
                Path.Combine(vSignatureDirectory, string.Format("{0}-{1}", type, languageCulture)));
        }

        /// <summary>
        ///     Ensures that the path lies within the base directory.
        /// </summary>
        /// <param name="baseDirectory">The base directory.</param>
        /// <param name="path">The path.</param>
        /// <returns>The path.</returns>
        private static string GetPathWithin(string baseDirectory, string path)
        {
            // Both separator forms are trimmed, so D:\a\ and D:\a compare equal.
            char[] vSeparators = { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar };
            // GetFullPath resolves . and .. segments, and resolves relative paths against the
            // current directory, before the comparison.
            string vBase = Path.GetFullPath(baseDirectory).TrimEnd(vSeparators);
            string vFull = Path.GetFullPath(path).TrimEnd(vSeparators);
            // The comparison is ordinal and ignores case. Appending a separator to the base before
            // the prefix test keeps a sibling such as D:\a2 from passing for base D:\a, while a
            // path equal to the base passes.
            if (!string.Equals(vFull, vBase, StringComparison.OrdinalIgnoreCase)
                && !vFull.StartsWith(vBase + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
            {
                throw new UnauthorizedAccessException("The path is outside the signature directory.");
            }
            // The caller's path is returned as given, not in normalized form. Callers that ignore
            // the result use this method only for its throw.
            return path;
        }

        /// <summary>
        ///     Initializes the specified eMail signature.
        /// </summary>
        /// <param name="eMailSignature">The eMail signature.</param>
        private void Init(EMailSignature eMailSignature)
        {
            try
            {
                // This is the {type}-{culture} folder under EMailSignatures. A null
                // EMailSignatureLanguage throws NullReferenceException here, which the catch logs
                // and rethrows.
                string vDirectoryName = this.GetDirectoryName(
                    eMailSignature.EMailSignatureLanguage.Type,
                    eMailSignature.EMailSignatureLanguage.LanguageCulture);
                if (!Directory.Exists(vDirectoryName))
                {
                    Directory.CreateDirectory(vDirectoryName);
                }
                // This is a second folder with the same name inside the first, e.g.
                // ...\Html-en-US\Html-en-US. Files stored with isMove true live here.
                string vDataDirectory = Path.Combine(
                    vDirectoryName,
                    string.Format(
                        "{0}-{1}",
                        eMailSignature.EMailSignatureLanguage.Type,
                        eMailSignature.EMailSignatureLanguage.LanguageCulture));
                // Both Exists checks make Init repeatable, so a second call for the same type and
                // culture creates nothing.
                if (!Directory.Exists(vDataDirectory))
                {
                    Directory.CreateDirectory(vDataDirectory);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Write(
                    ex,
                    "Init",
                    EventSeverity.Error);
                throw;
            }
        }

        /// <summary>
        ///     Writes the signature file.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="languageCulture">The language culture.</param>
        /// <param name="sourceFileName">Name of the source file.</param>
        /// <param name="isMove">if set to <c>true</c> [is move].</param>
        /// <param name="fileStream">The file stream.</param>
        /// <param name="fileSize">The file size.</param>
        /// <param name="start">The start.</param>
        internal void WriteSignatureFile(
            string type,
            string languageCulture,
            string sourceFileName,
            bool isMove,
            Stream fileStream,
            long fileSize,
            long start = 0)
        {
            // The outer catch logs and rethrows everything, including the argument checks. Its
            // finally closes the caller's stream on every path, so this method takes ownership of
            // fileStream.
            try
            {
                // The culture is not checked, so a null or empty culture gives a folder named like
                // Html-.
                if (string.IsNullOrWhiteSpace(type))
                {
                    throw new ArgumentNullException(nameof(type));
                }
                if (string.IsNullOrWhiteSpace(sourceFileName))
                {
                    throw new ArgumentNullException(nameof(sourceFileName));
                }
                if (fileStream == null)
                {
                    throw new ArgumentNullException(nameof(fileStream));
                }
                lock (SignatureFileManager.SyncObject)
                {
                    // Despite the variable name, this is the {type}-{culture} folder and not a
                    // file. With isMove false the target file sits directly in it; with isMove
                    // true it sits in the same-named folder inside. The target must stay inside
                    // this folder, so a source name such as ..\x.htm throws.
                    var vFileName = this.GetDirectoryName(type, languageCulture);
                    //文件名
                    string vTargetFileName = SignatureFileManager.GetPathWithin(
                                                 vFileName,
                                                 !isMove
                                                 ? Path.Combine(vFileName, sourceFileName)
                                                 : Path.Combine(
                                                     vFileName,
                                                     string.Format(
                                                         "{0}-{1}",
                                                         type,
                                                         languageCulture),
                                                     sourceFileName));
                    // This checks and creates the nested folder. Creating the nested folder makes
                    // the outer one too, so both exist for either isMove value.
                    if (!Directory.Exists(
                            Path.Combine(vFileName, string.Format("{0}-{1}", type, languageCulture))))
                    {
                        Directory.CreateDirectory(
                            Path.Combine(
                                vFileName,
                                string.Format("{0}-{1}", type, languageCulture)));
                    }
                    // 创建对象，获取历史文件的大小
                    Logger.Instance()
                        .Write(
                            string.Format("{0},FileSize={1}", "AddVersionFiles", fileSize),
                            EventSeverity.Info);
                    // The size of the stored copy decides between starting over and resuming.
                    var fileInfo = new FileInfo(vTargetFileName);
                    // With start 0, or with no stored file, the target is created or truncated to
                    // empty.
                    FileMode fileMode = FileMode.Create;
                    // The method resumes only when a stored file exists and the caller gives a
                    // nonzero start.
                    if (fileInfo.Exists && start != 0L)
                    {
                        // A stored file that already has the announced size is reported by
                        // throwing ArgumentNullException. The outer catch logs and rethrows it,
                        // and the outer finally still closes the caller's stream.
                        if (fileInfo.Length == fileSize)
                        {
                            throw new ArgumentNullException("已存在");
                        }
                        Logger.Instance().Write(
                            string.Format("{0},文件已存在,fileName={1},FileSize={2},UploadSize={3}",
                                "AddVersionFiles", fileInfo.Name, fileInfo.Length, fileSize), EventSeverity.Info);

                        // Otherwise the bytes already stored are kept and the rest is added after
                        // them.
                        fileMode = FileMode.Append;
                    }

                    // FileShare.None makes any other open of this file fail until it is closed, on
                    // top of the in-process lock.
                    using (var currentFileStream = new FileStream(vTargetFileName, fileMode,
                                FileAccess.Write, FileShare.None))
                    {
                        try
                        {
                            //断点续传
                            if (fileMode == FileMode.Append)
                            {
                                // Only the resume path moves the write position. In Create mode
                                // the file is empty and writing starts at zero.
                                currentFileStream.Seek(start, SeekOrigin.Begin);
                            }

                            //读取文件内容
                            var bufferLength = Math.Min((int) (fileSize - start), 10240);
                            // The buffer holds at most 10240 bytes and no more than the bytes
                            // still expected. For example, fileSize 25000 with start 20000 gives
                            // 5000, and fileSize 50000 with start 0 gives 10240. When fileSize
                            // equals start the buffer is empty, so the first Read returns 0 and
                            // nothing is written.
                            byte[] plist = new byte[bufferLength];
                            int i;
                            //写入客户端
                            while ((i = fileStream.Read(plist, 0, bufferLength)) > 0)
                            {
                                // The loop copies until the source stream ends, not until fileSize
                                // bytes have arrived; fileSize only bounds the buffer and appears
                                // in logs. A log line is written for every chunk.
                                Logger.Instance().Write(
                                    string.Format("{0},读取文件,fileName=[{1}],currentLength=[{2}] totalLength=[{3}]",
                                        "AddVersionFiles", fileInfo.Name, currentFileStream.Length, fileSize),
                                    EventSeverity.Info);
                                // Only the i bytes just read are written, so a short last read
                                // adds no stale bytes from the buffer.
                                currentFileStream.Write(plist, 0, i);
                            }

                            // Closing here and again in the finally blocks does no harm, because
                            // Close on a stream that is already closed does nothing.
                            currentFileStream.Close();
                            fileStream.Close();
                        }
                        catch (Exception ex)
                        {
                            // The error is logged here and logged again by the outer catch before
                            // it reaches the caller.
                            Logger.Instance().Write(ex, "AddVersionFiles", EventSeverity.Error);
                            throw;
                        }
                        finally
                        {
                            currentFileStream.Close();
                            fileStream.Close();
                        }
                    }

                    // This line is reached only when the copy finished without an exception.
                    Logger.Instance().Write(
                        string.Format(
                            "{0} 文件上传成功: FileSize=[{1}]",
                            "AddVersionFiles", fileSize), EventSeverity.Info);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Write(
                    ex,
                    "AddVersionFiles");
                throw;
            }
            finally
            {
                // This runs on success and on failure alike. The null check matters because a null
                // stream reaches this point after its argument check throws.
                fileStream?.Close();
            }
        }

        /// <summary>
        ///     Opens the signature file.读取文件流
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="languageCulture">The language culture.</param>
        /// <param name="sourceFileName">Name of the source file.</param>
        /// <param name="isMove">if set to <c>true</c> [is move].</param>
        /// <param name="start">The start.</param>
        /// <returns>System.IO.Stream.</returns>
        internal Stream OpenSignatureFile(
            string type,
            string languageCulture,
            string sourceFileName,
            bool isMove,
            long start = 0)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(type))
                {
                    throw new ArgumentNullException(nameof(type));
                }
                if (string.IsNullOrWhiteSpace(sourceFileName))
                {
                    throw new ArgumentNullException(nameof(sourceFileName));
                }
                // The lock covers only resolving and opening the file. The returned stream is read
                // after the lock has been released.
                lock (SignatureFileManager.SyncObject)
                {
                    string vFilePath;
                    // isMove selects the nested {type}-{culture}\{type}-{culture} folder, the same
                    // place WriteSignatureFile stores files when isMove is true.
                    if (isMove)
                    {
                        vFilePath = Path.Combine(
                            this.GetDirectoryName(type, languageCulture),
                            string.Format(
                                "{0}-{1}",
                                type,
                                languageCulture),
                            sourceFileName);
                    }
                    else
                    {
                        vFilePath = Path.Combine(this.GetDirectoryName(type, languageCulture), sourceFileName);
                    }
                    // This call is used only for its throw, so a source name that climbs out of
                    // the type-culture folder is rejected before any file check.
                    SignatureFileManager.GetPathWithin(this.GetDirectoryName(type, languageCulture), vFilePath);
                    // Existence is checked before opening, so a missing file raises
                    // FileNotFoundException that carries the source file name.
                    if (!new FileInfo(vFilePath).Exists)
                    {
                        throw new FileNotFoundException("文件找不到", sourceFileName);
                    }
                    // The caller owns the stream and must dispose it. FileShare.None means that
                    // while it is open, any other open of the same file fails, including a write
                    // through WriteSignatureFile.
                    var vFileStream = new FileStream(vFilePath, FileMode.Open, FileAccess.Read, FileShare.None);
                    // Reading starts at start for a partial download; for example, start 4096
                    // skips the first 4096 bytes. A start beyond the end is allowed, and the first
                    // read then returns 0.
                    vFileStream.Seek(start, SeekOrigin.Begin);
                    //文件流
                    return vFileStream;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance()
                    .Write(ex, "GetVersionFile");
                throw;
            }
        }

        /// <summary>
        ///     Gets the text of the signature file.
        /// </summary>
        /// <param name="eMailSignatureFile">The eMail signature file.</param>
        /// <returns>System.String.</returns>
        /// <exception cref="System.ArgumentNullException"></exception>
        internal string GetSignatureFileText(EMailSignatureFile eMailSignatureFile)
        {
            try
            {
                // An Id of 0 is treated like a missing record. The EMailSignature navigation and
                // its language must be loaded, because a null one throws NullReferenceException,
                // which is logged and rethrown.
                if (eMailSignatureFile == null || eMailSignatureFile.EMailSignatureId == 0)
                {
                    throw new ArgumentNullException();
                }
                lock (SignatureFileManager.SyncObject)
                {
                    string vFilePath;
                    // The record's IsMove flag chooses between the same two locations as the
                    // isMove parameter of the other methods.
                    if (eMailSignatureFile.IsMove)
                    {
                        vFilePath = Path.Combine(
                            this.GetDirectoryName(
                                eMailSignatureFile.EMailSignature.EMailSignatureLanguage.Type,
                                eMailSignatureFile.EMailSignature.EMailSignatureLanguage.LanguageCulture),
                            string.Format(
                                "{0}-{1}",
                                eMailSignatureFile.EMailSignature.EMailSignatureLanguage.Type,
                                eMailSignatureFile.EMailSignature.EMailSignatureLanguage.LanguageCulture),
                            eMailSignatureFile.SourceFileName);
                    }
                    else
                        vFilePath = Path.Combine(
                            this.GetDirectoryName(
                                eMailSignatureFile.EMailSignature.EMailSignatureLanguage.Type,
                                eMailSignatureFile.EMailSignature.EMailSignatureLanguage.LanguageCulture),
                            eMailSignatureFile.SourceFileName);
                    // The return value is ignored, and the call only throws for a path outside the
                    // type-culture folder.
                    SignatureFileManager.GetPathWithin(
                        this.GetDirectoryName(
                            eMailSignatureFile.EMailSignature.EMailSignatureLanguage.Type,
                            eMailSignatureFile.EMailSignature.EMailSignatureLanguage.LanguageCulture),
                        vFilePath);
                    var fileInfo = new FileInfo(vFilePath);
                    if (!fileInfo.Exists)
                        throw new FileNotFoundException("文件找不到", eMailSignatureFile.SourceFileName);
                    // The whole file is read as one string. File.ReadAllText detects UTF-8 and
                    // UTF-16 byte order marks and otherwise reads UTF-8.
                    return File.ReadAllText(fileInfo.FullName);
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Write(
                    ex,
                    "GetVersionFile");
                throw;
            }
        }

        /// <summary>
        ///     Gets the signature file path.
        /// </summary>
        /// <param name="type">类型.</param>
        /// <param name="languageCulture">语言.</param>
        /// <param name="sourceFileName">文件名.</param>
        /// <param name="isMove">移动.</param>
        /// <returns>System.String.</returns>
        internal string GetSignatureFilePath(
            string type,
            string languageCulture,
            string sourceFileName,
            bool isMove)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(type))
                {
                    throw new ArgumentNullException(nameof(type));
                }
                if (string.IsNullOrWhiteSpace(sourceFileName))
                {
                    throw new ArgumentNullException(nameof(sourceFileName));
                }
                lock (SignatureFileManager.SyncObject)
                {
                    // isMove false gives the type-culture folder, and isMove true gives the
                    // same-named folder inside it.
                    string vDirectoryName = !isMove
                                                ? this.GetDirectoryName(type, languageCulture)
                                                : Path.Combine(
                                                    this.GetDirectoryName(type, languageCulture),
                                                    string.Format("{0}-{1}", type, languageCulture));
                    // The chosen folder is checked against the type-culture folder before it can
                    // be created.
                    SignatureFileManager.GetPathWithin(this.GetDirectoryName(type, languageCulture), vDirectoryName);
                    //判断目录是否存在
                    if (!Directory.Exists(vDirectoryName))
                    {
                        // A lookup still creates the folder when it is missing, so asking for a
                        // file's path makes its folder as a side effect.
                        Directory.CreateDirectory(vDirectoryName);
                    }
                    // The file name must stay inside the chosen folder, so a rooted name or one
                    // that climbs upward throws.
                    string vFilePath = SignatureFileManager.GetPathWithin(
                        vDirectoryName,
                        Path.Combine(vDirectoryName, sourceFileName));
                    Logger.Instance().Write(
                        string.Format(
                            "{0} FilePath:{1}",
                            "GetFileFullPath",
                            vFilePath),
                        EventSeverity.Info);
                    var vFileInfo = new FileInfo(vFilePath);
                    // The caller gets the full path only for an existing file and an empty string
                    // otherwise, so callers should check for empty rather than null.
                    return vFileInfo.Exists ? vFileInfo.FullName : string.Empty;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Write(
                    ex,
                    "GetFileFullPath");
                throw;
            }
        }

        /// <summary>
        ///     Gets the length of the signature file.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="languageCulture">The language culture.</param>
        /// <param name="sourceFileName">Name of the source file.</param>
        /// <param name="isMove">if set to <c>true</c> [is move].</param>
        /// <returns>System.Int64.</returns>
        internal long GetSignatureFileLength(string type, string languageCulture, string sourceFileName, bool isMove)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(type))
                {
                    throw new ArgumentNullException(nameof(type));
                }
                if (string.IsNullOrWhiteSpace(sourceFileName))
                {
                    throw new ArgumentNullException(nameof(sourceFileName));
                }
                lock (SignatureFileManager.SyncObject)
                {
                    string vDirectoryName = !isMove
                                                ? this.GetDirectoryName(type, languageCulture)
                                                : Path.Combine(
                                                    this.GetDirectoryName(type, languageCulture),
                                                    string.Format("{0}-{1}", type, languageCulture));
                    SignatureFileManager.GetPathWithin(this.GetDirectoryName(type, languageCulture), vDirectoryName);
                    //判断目录是否存在
                    if (!Directory.Exists(vDirectoryName))
                    {
                        // As in GetSignatureFilePath, asking for a length creates the folder when
                        // it is missing.
                        Directory.CreateDirectory(vDirectoryName);
                    }
                    string vFilePath;

                    vFilePath = SignatureFileManager.GetPathWithin(
                            vDirectoryName,
                            Path.Combine(
                            vDirectoryName,
                            sourceFileName));
                    Logger.Instance().Write(
                        string.Format(
                            "{0} FilePath:{1}",
                            "GetFileLength",
                            vFilePath),
                        EventSeverity.Info);
                    var vFileInfo = new FileInfo(vFilePath);
                    // A missing file and an empty file both give 0, so the result cannot tell them
                    // apart.
                    return vFileInfo.Exists ? vFileInfo.Length : 0;
                }
            }
            catch (Exception ex)
            {
                Logger.Instance().Write(
                    ex,
                    "GetFileLength");
                throw;
            }
        }

        /// <summary>
        ///     Copies the signature folders from the application directory into the data directory.
        /// </summary>
        internal void MoveSignatureFolders()
        {
            // Bundled signature folders are copied from the folder next to the running assembly
            // into the EMailSignatures tree. This method takes no lock and logs nothing, so errors
            // reach the caller unlogged, and a missing source folder throws
            // DirectoryNotFoundException.
            string vFolderName = SignatureFileManager.cServiceEMailSignatures;
            string vSourceDirectory = Path.Combine(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                vFolderName);
            // This is the same tree that GetDirectoryName builds on, so copied type-culture
            // folders become reachable by the other methods.
            string vTargetDirectory = Path.Combine(
                this.mDataDirectory,
                SignatureFileManager.cSignatureRootFolder,
                SignatureFileManager.cSignatureSubFolder);
            var vDirectoryNames =
                Directory.GetDirectories(vSourceDirectory, "*", SearchOption.AllDirectories);
            // All folders are created first, at full depth, so every file copy below has an
            // existing target folder and empty source folders are reproduced too.
            for (int i = 0; i < vDirectoryNames.Length; i++)
            {
                // Each target path swaps the source prefix for the target, e.g.
                // <app>\ServiceEmailSignatures\Html-en-US becomes
                // <data>\UnifiedSignature\EMailSignatures\Html-en-US. Replace is ordinal and
                // case-sensitive, and it replaces every occurrence of the source path in the
                // string.
                Directory.CreateDirectory(vDirectoryNames[i].Replace(vSourceDirectory, vTargetDirectory));
            }
            // The same array now holds file paths instead of folder paths.
            vDirectoryNames = Directory.GetFiles(vSourceDirectory, "*", SearchOption.AllDirectories);
            for (int i = 0; i < vDirectoryNames.Length; i++)
            {
                string vFileName = vDirectoryNames[i];
                // Passing true overwrites existing files, so each call replaces stored copies with
                // the bundled ones, while files that exist only in the target are left alone.
                File.Copy(vFileName, vFileName.Replace(vSourceDirectory, vTargetDirectory), true);
            }
        }

        #endregion
    }
}
