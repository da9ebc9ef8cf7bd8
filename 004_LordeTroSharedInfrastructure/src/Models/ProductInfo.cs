/*
 * Holds a product's identity (version, name, edition, license modules, registry prefix and web
 * page) and compares its version with one published at a URL. CheckForUpdates downloads a plain
 * version string and returns a status that General.CheckForUpdates turns into messages. The
 * edition is the only value that changes after construction, through Update.
 * GetAnalyticsEnabledUrl appends tracking query parameters built from the name and version.
 */
using System;
using System.Collections.Generic;
using System.Net;

namespace LordeTro.Shared.Infrastructure.Models
{
    public class ProductInfo
    {
        public const string LicenseServiceServer = "licensing.vendor.example";
        public const string LicenseServiceUrl = "https://" + LicenseServiceServer + "/Service.asmx";

        private readonly string _versionCheckUrl;

        public ProductInfo(Version version, string name, string versionCheckUrl,
            string edition, IEnumerable<LicenseModule> licenseModules, string groupPolicyRegPrefix,
            string productWebPage = "http://www.vendor.example")
        {
            Version = version;
            Name = name;
            _versionCheckUrl = versionCheckUrl;
            Edition = edition;
            LicenseModules = licenseModules;
            GroupPolicyRegPrefix = groupPolicyRegPrefix;
            ProductWebPage = productWebPage;
        }

        public Version Version { get; private set; }
        public string Name { get; private set; }
        public string Edition { get; private set; }
        public IEnumerable<LicenseModule> LicenseModules { get; private set; }
        public string GroupPolicyRegPrefix { get; private set; }
        public string ProductWebPage { get; private set; }

        /// <summary>
        ///     Gets the latest available update.
        /// </summary>
        /// <returns>Returns <see cref="ProductUpdateStatus" /> containing version details.</returns>
        public ProductUpdateStatus CheckForUpdates()
        {
            // The status starts as ConnectionError, so an exception or an empty response both
            // report that status.
            var updateInfo = new ProductUpdateStatus { Status = VersionCheckStatus.ConnectionError };

            try
            {
                var webClient = new WebClient();
                // The response body must be text that Version can parse, such as "2.1.0";
                // otherwise the constructor throws, and that exception is caught and logged as a
                // Warning below.
                var latestVersion = webClient.DownloadString(_versionCheckUrl);

                if (!string.IsNullOrEmpty(latestVersion))
                {
                    updateInfo.LatestOnlineVersion = new Version(latestVersion);
                    updateInfo.LatestChangesDescription = string.Empty;
                    updateInfo.Status = updateInfo.LatestOnlineVersion > Version
                        ? VersionCheckStatus.UpdatesAvailable
                        : VersionCheckStatus.NoNewUpdates;
                }
            }
            catch (SystemException ex)
            {
                Logger.Instance.WriteException(ex, "CheckForUpdates", EventSeverity.Warning);
            }

            return updateInfo;
        }

        public void Update(string edition)
        {
            Edition = edition;
        }

        public string GetAnalyticsEnabledUrl(string url)
        {
            var alias = Name.Replace(" ", "");
            return (string.Format("{0}?utm_source={1}&utm_medium=app&utm_content={2}&utm_campaign={1}App", url, alias,
                Version));
        }
    }
}
