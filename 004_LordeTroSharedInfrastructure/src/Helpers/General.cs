/*
 * Static helpers that do not depend on each other: opening a path with its default handler, MD5
 * hex digests of a stream or a file, an update check reported through an IUserInteraction and the
 * logger, GZip compression and decompression of byte arrays, and validators for email addresses,
 * domain names, IP addresses and ports, plus wildcard-to-regex conversion. Failures are written
 * through Logger.Instance; the hash methods then rethrow, while the launcher returns false.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using LordeTro.Shared.Infrastructure.Interfaces;
using LordeTro.Shared.Infrastructure.Models;
using Resources = LordeTro.Shared.Infrastructure.Properties.Resources;

namespace LordeTro.Shared.Infrastructure.Helpers
{
    public static class General
    {
        public const string STRING_DELIMITER = "|";
        public const string EMAIL_ADDRESS_DELIMITER = ":";

        /// <summary>
        /// The local part allows letters, digits, underscore, hyphen and dot; the domain is either
        /// a bracketed dotted address whose parts are matched only by digit count, or dotted labels
        /// ending in a 2 to 5 letter suffix.
        /// </summary>
        private const string RegExEmail =
            @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,5}|[0-9]{1,3})(\]?)$";

        /// <summary>
        /// The lookahead limits the whole name to 254 characters; each label is 1 to 63 characters,
        /// cannot start with a dot or hyphen or end with a hyphen, and the last label needs at
        /// least two alphanumerics, so "example.com" matches.
        /// </summary>
        private const string RegExFqdn =
            @"(?=^.{1,254}$)(^(?:(?!\.|-)[a-zA-Z0-9_\-]{1,63}(?<!-)\.?)+(?:[a-zA-Z0-9]{2,})$)";

        ///<summary>
        ///     Launches a file using it's default handler. This function will return true if
        ///     everything goes fine, otherwise it can return false or thrown an exception.
        ///</summary>
        public static bool LaunchDefaultViewer(string addressParameter)
        {
            if (string.IsNullOrEmpty(addressParameter))
                return false;

            var process = new Process();
            // The file name is the path or address itself, so it is opened by whatever handler is
            // associated with it instead of being run as a specific program.
            var info = new ProcessStartInfo(addressParameter)
            {
                WindowStyle = ProcessWindowStyle.Maximized
            };
            process.StartInfo = info;

            try
            {
                process.Start();
                return true;
            }
            catch (SystemException ex)
            {
                Logger.Instance.WriteException(ex, "Infrastructure.Helpers.LaunchDefaultViewer");
                return false;
            }
            finally
            {
                // Releasing the Process object frees its handle but does not stop the program that
                // was launched.
                process.Close();
                process.Dispose();
            }
        }

        public static string GetFileMd5Hash(Stream stream)
        {
            try
            {
                var md5 = new MD5CryptoServiceProvider();
                // The hash covers the stream from its current position to its end, and the stream
                // is left open for the caller to dispose.
                var hash = md5.ComputeHash(stream);

                var sb = new StringBuilder();
                for (var i = 0; i < hash.Length; i++)
                    sb.Append(hash[i].ToString("x2"));

                return sb.ToString();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetFileMd5Hash: ");
                throw;
            }
        }

        public static string GetFileMd5Hash(string fileName)
        {
            try
            {
                // FileShare.Read lets other readers open the file during hashing but blocks
                // writers.
                using (var streamFile = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    var md5 = new MD5CryptoServiceProvider();
                    var hash = md5.ComputeHash(streamFile);
                    streamFile.Close();

                    var sb = new StringBuilder();
                    for (var i = 0; i < hash.Length; i++)
                        sb.Append(hash[i].ToString("x2"));

                    return sb.ToString();
                }
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, "GetFileMd5Hash: ");
                throw;
            }
        }

        /// <summary>
        ///     Checks for a product update on the server.
        /// </summary>
        /// <param name="ui">User interface to use to display messages.</param>
        /// <param name="productInfo">Product details/information. </param>
        /// <param name="showAlways">
        ///     If this is set true, ui.ShowMessage will be used to display the
        ///     results otherwise no user interactions occur.
        /// </param>
        public static void CheckForUpdates(IUserInteraction ui, ProductInfo productInfo, bool showAlways = true)
        {
            // Network and parse failures are not thrown from here; they come back as the
            // ConnectionError status.
            var updateInfo = productInfo.CheckForUpdates();
            switch (updateInfo.Status)
            {
                case VersionCheckStatus.NoNewUpdates:
                    if (showAlways)
                        ui.ShowMessage(null, Resources.MESSAGE_CURRENT_VERSION, EventSeverity.Information, false);

                    Logger.Instance.WriteToLogFile(Resources.MESSAGE_CURRENT_VERSION, EventSeverity.Information);
                    break;

                case VersionCheckStatus.ConnectionError:
                    if (showAlways)
                        ui.ShowMessage(null, Resources.MESSAGE_CONNECTION_ERROR, EventSeverity.Warning, false);

                    Logger.Instance.WriteToLogFile(Resources.MESSAGE_CONNECTION_ERROR, EventSeverity.Warning);
                    break;

                // This branch covers UpdatesAvailable and is shown even when showAlways is false;
                // for example, a local 1.2 against an online "1.3" shows the update message
                // followed by "1.3".
                default:
                    // ToString() shows only the version parts that the online version defines.
                    var changes = updateInfo.LatestOnlineVersion.ToString();
                    ui.ShowMessage(null, Resources.MESSAGE_REQUIRES_UPDATE + changes, EventSeverity.Information, false);
                    Logger.Instance.WriteToLogFile(Resources.MESSAGE_REQUIRES_UPDATE + changes, EventSeverity.Information);
                    break;
            }
        }

        public static byte[] GZipCompress(byte[] raw)
        {
            using (var memory = new MemoryStream())
            {
                // The compressed data is complete only after the GZipStream is disposed, so
                // ToArray must come after this inner block; leaveOpen keeps the MemoryStream
                // usable until then.
                using (var gzip = new GZipStream(memory, CompressionMode.Compress, true))
                {
                    gzip.Write(raw, 0, raw.Length);
                }

                return memory.ToArray();
            }
        }

        public static byte[] GZipDecompress(byte[] gzip)
        {
            using (var stream = new GZipStream(new MemoryStream(gzip), CompressionMode.Decompress))
            {
                var buffer = new byte[4096];

                using (var memory = new MemoryStream())
                {
                    int count;
                    do
                    {
                        // The stream is read in 4096-byte chunks until Read returns 0, meaning the
                        // end of the decompressed data.
                        count = stream.Read(buffer, 0, buffer.Length);
                        if (count > 0)
                            memory.Write(buffer, 0, count);
                    } while (count > 0);

                    return memory.ToArray();
                }
            }
        }

        public static bool ValidateEmail(string emailAddress)
        {
            // A null address makes Regex.IsMatch throw ArgumentNullException rather than return
            // false.
            return Regex.IsMatch(emailAddress, RegExEmail);
        }

        public static bool ValidateFqdn(string domainName)
        {
            return Regex.IsMatch(domainName, RegExFqdn);
        }

        public static bool ValidateIpAddress(string ipAddress)
        {
            IPAddress parsedIp;
            // TryParse accepts both IPv4 and IPv6 text, and the parsed value is discarded.
            return IPAddress.TryParse(ipAddress, out parsedIp);
        }

        public static bool ValidatePort(string portNumber)
        {
            int parsedPort;
            // Only whole numbers from 1 to 65535 pass, so "0", "65536" and non-numeric text are
            // rejected.
            return int.TryParse(portNumber, out parsedPort) && parsedPort >= 1 && parsedPort <= 65535;
        }

        public static string WildcardToRegex(string pattern)
        {
            // Escape turns * and ? into \* and \?, which are then replaced by their regex forms,
            // so "*.txt" becomes "^.*\.txt$".
            return
                "^" +
                Regex.Escape(pattern)
                    .Replace("\\*", ".*")
                    .Replace("\\?", ".") +
                "$";
        }

        /// <summary>
        /// The request's logged-on user (HttpRequest.LogonUserIdentity). Mono's System.Web throws NotImplementedException
        /// for it: there (xsp4, no Windows authentication) the account the server runs as stands for the user.
        /// </summary>
        public static System.Security.Principal.WindowsIdentity GetLogonUserIdentity(System.Web.HttpRequest request)
        {
            // Type.GetType returns null unless the Mono.Runtime type can be found, which is how
            // the Mono runtime is detected.
            return null == Type.GetType("Mono.Runtime") ? request.LogonUserIdentity : System.Security.Principal.WindowsIdentity.GetCurrent();
        }
    }
}
