using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using Google.Apis.Analytics.v3;
using Google.Apis.Analytics.v3.Data;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;

namespace LordeTro.GoogleAnalyticsFetch.Models
{
    /// <summary>
    /// Reads campaign visits from Google Analytics with a service account: its P12 key and its
    /// account (e-mail) address.
    /// </summary>
    public class GoogleAnalytics
    {
        // the password Google sets on every service account P12 key file
        private const string P12Password = "notasecret";

        private readonly AnalyticsService _service;

        public GoogleAnalytics(byte[] p12Key, string accountEmailAddress)
        {
            AccountEmailAddress = accountEmailAddress;
            var certificate = new X509Certificate2(p12Key, P12Password, X509KeyStorageFlags.Exportable);
            var credential = new ServiceAccountCredential(
                new ServiceAccountCredential.Initializer(accountEmailAddress)
                {
                    Scopes = new[] { AnalyticsService.Scope.AnalyticsReadonly }
                }.FromCertificate(certificate));
            _service = new AnalyticsService(new BaseClientService.Initializer
            {
                HttpClientInitializer = credential,
                ApplicationName = "XtraBanner"
            });
        }

        public string AccountEmailAddress { get; private set; }

        /// <summary>
        /// The views (profiles) the account can read, "~all" standing for every account or web
        /// property.
        /// </summary>
        public IEnumerable<Profile> GetProfiles(string accountId, string webPropertyId)
        {
            return _service.Management.Profiles.List(accountId, webPropertyId).Execute().Items ?? new List<Profile>();
        }

        /// <summary>
        /// Visitors per campaign and day of one view over the last days.
        /// </summary>
        public IEnumerable<AnalyticsRecord> GetData(string profileId, int daysBack)
        {
            var request = _service.Data.Ga.Get("ga:" + profileId,
                DateTime.Today.AddDays(-daysBack).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture),
                "ga:visitors");
            request.Dimensions = "ga:campaign,ga:date";
            var rows = request.Execute().Rows ?? new List<IList<string>>();
            return rows.Select(row => new AnalyticsRecord
            {
                CampaignName = row[0],
                Date = DateTime.ParseExact(row[1], "yyyyMMdd", CultureInfo.InvariantCulture),
                Visitors = int.Parse(row[2], CultureInfo.InvariantCulture)
            }).ToList();
        }
    }
}
