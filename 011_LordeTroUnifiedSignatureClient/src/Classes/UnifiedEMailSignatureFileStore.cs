/*
 * Locates and reads the stored files of each e-mail signature in a folder tree under a base
 * directory, and extracts the body content of an HTML banner. One lazily built instance, reached
 * through Instance, holds the base path chosen at construction. That path is the directory named
 * by an environment variable when it is set and non-empty, otherwise the machine-wide application
 * data folder, each followed by a fixed company folder. File paths come from
 * GetEmailSignatureFilePath, and reads run under the same lock object used to create the instance.
 */
using System;
using System.IO;
using System.Management.Instrumentation;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;

namespace LordeTro.UnifiedSignature.Client.Classes
{
    internal sealed class UnifiedEMailSignatureFileStore
    {
        private const string ServiceBasePath = "LordeTroEMailSignatures";
        private const string EmailSignaturesFolderName = "UnifiedSignatureServiceXtraBannerClient";

        private readonly string _basePath;

        #region Singleton Pattern

        private static volatile UnifiedEMailSignatureFileStore _instance;

        private UnifiedEMailSignatureFileStore()
        {
            try
            {
                // Trailing backslashes are trimmed before combining. A failure here is logged as
                // critical and rethrown, so that Instance call throws and _instance stays null,
                // letting a later call try again.
                if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("LordeTroSignaturesBasePath")))
                {
                    _basePath = Path.Combine(Environment.GetEnvironmentVariable("LordeTroSignaturesBasePath").TrimEnd(new[] {'\\'}),
                                "U-BTech Solutions LTD");
                }
                else
                {
                    _basePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData).TrimEnd(new[] {'\\'}),
                                "U-BTech Solutions LTD");
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "UnifiedEMailSignatureFileStore: ", EventSeverity.Critical);
                throw;
            }
        }

        #region Singleton pattern implementation

        /// <summary>
        /// Shared by instance creation and ReadEmailSignatureFile, so only one signature file read
        /// runs at a time.
        /// </summary>
        private static readonly object SyncRoot = new Object();

        /// <summary>
        /// Resulting layout:
        /// &lt;base&gt;\LordeTroEMailSignatures\UnifiedSignatureServiceXtraBannerClient\&lt;name&gt;_&lt;language&gt;.
        /// </summary>
        private string GetEmailSignatureFilePath(string eMailSignatureName, string eMailSignatureLanguageCode)
        {
            return Path.Combine(_basePath, ServiceBasePath, EmailSignaturesFolderName, string.Format("{0}_{1}", eMailSignatureName, eMailSignatureLanguageCode));
        }

        internal string GetXtraBannerInnerHtml(string htmlContent)
        {
            try
            {
                // Empty input and missing tags are raised as exceptions, which the catch logs and
                // turns into a null result, so callers get null instead of an exception.
                if (string.IsNullOrWhiteSpace(htmlContent))
                {
                    throw new Exception("HTML file is empty");
                }

                if (htmlContent.IndexOf("<body", StringComparison.OrdinalIgnoreCase) < 0 || htmlContent.IndexOf("</body", StringComparison.OrdinalIgnoreCase) < 0)
                {
                    throw new Exception("Could not locate body tags");
                }

                // The start skips the whole opening tag, up to its closing ">", so a "<body>"
                // tag with attributes is skipped as well.
                int bodyTagStartPos = htmlContent.IndexOf('>', htmlContent.IndexOf("<body", StringComparison.OrdinalIgnoreCase)) + 1;
                // Example: "<html><body class=\"x\">Hi</body></html>" starts after the '>' of the
                // opening tag and ends at the last "</body>", returning "Hi".
                int bodyTagEndPos = htmlContent.LastIndexOf("</body>", StringComparison.OrdinalIgnoreCase);

                return htmlContent.Substring(bodyTagStartPos, bodyTagEndPos - bodyTagStartPos);
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetXtraBannerInnerHtml: ");
                return null;
            }
        }

        internal string ReadEmailSignatureFile(EMailSignatureFile eMailSignatureFile)
        {
            try
            {
                if (!EMailSignatureFile.IsValid(eMailSignatureFile))
                {
                    throw new InstanceNotFoundException();
                }

                lock (SyncRoot)
                {
                    FileInfo readFile;

                    // Without the subfolder flag, the file sits directly in the signature's
                    // folder. With it, one more folder named "<name>_<language>" is inserted, e.g.
                    // "...\Sales_en\Sales_en\logo.png".
                    if (!eMailSignatureFile.EMailSignatureIsSubFolder)
                        readFile =
                            new FileInfo(
                                Path.Combine(
                                    GetEmailSignatureFilePath(eMailSignatureFile.EMailSignatureName, eMailSignatureFile.EMailSignatureLanguageCode),
                                    eMailSignatureFile.EMailSignatureFileName));
                    else
                        readFile =
                            new FileInfo(
                                Path.Combine(
                                    GetEmailSignatureFilePath(eMailSignatureFile.EMailSignatureName, eMailSignatureFile.EMailSignatureLanguageCode),
                                                           string.Format("{0}_{1}", eMailSignatureFile.EMailSignatureName, eMailSignatureFile.EMailSignatureLanguageCode),
                                                           eMailSignatureFile.EMailSignatureFileName));

                    if (!readFile.Exists)
                    {
                        throw new FileNotFoundException("Email Signature File not found.", eMailSignatureFile.EMailSignatureFileName);
                    }

                    return File.ReadAllText(readFile.FullName);
                }
            }
            catch (Exception ex)
            {
                // Unlike GetXtraBannerInnerHtml, failures are logged and rethrown, so an invalid
                // file description or a missing file reaches the caller as an exception.
                Logger.Instance.WriteException(ex, "ReadEmailSignatureFile: ");
                throw;
            }
        }

        internal static UnifiedEMailSignatureFileStore Instance
        {
            get
            {
                // Double-checked locking: the volatile field lets the unlocked check see a fully
                // built instance, and the second check inside the lock stops two threads that both
                // saw null from building two instances.
                if (_instance == null)
                {
                    lock (SyncRoot)
                    {
                        if (_instance == null)
                        {
                            UnifiedEMailSignatureFileStore store = new UnifiedEMailSignatureFileStore();
                            _instance = store;
                        }
                    }
                }
                return _instance;
            }
        }
        #endregion

        #endregion

    }
}
