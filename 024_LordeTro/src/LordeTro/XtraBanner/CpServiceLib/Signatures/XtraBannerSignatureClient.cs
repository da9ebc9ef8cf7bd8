using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LordeTro.Shared.Infrastructure;
using LordeTro.UnifiedSignature.Client.Models;
using LordeTro.UnifiedSignature.Common.Classes;
using LordeTro.UnifiedSignature.Common.Models.EMailSignature;
using LordeTro.XtraBanner.Common.Models.Directory;
using LordeTro.XtraBanner.Common.Models.Signatures;

namespace LordeTro.XtraBanner.CpServiceLib.Signatures
{
    /// <summary>
    /// Connection of one site to the Unified Signature service, through the signature client of
    /// this process: the published e-mail signatures (with their HTML and image files) and the
    /// data source contents (the users and their attributes).
    /// </summary>
    internal sealed class XtraBannerSignatureClient : IDisposable
    {
        private readonly string _serviceAddress;
        private readonly int _servicePort;
        private readonly int _fileTransferServicePort;

        public XtraBannerSignatureClient(string serviceAddress, int servicePort, int fileTransferServicePort, string siteId)
        {
            _serviceAddress = serviceAddress;
            _servicePort = servicePort;
            _fileTransferServicePort = fileTransferServicePort;
            SiteId = siteId;
            UnifiedSignatureClient = UnifiedSignatureClient.Instance;
        }

        public string SiteId { get; private set; }

        public UnifiedSignatureClient UnifiedSignatureClient { get; private set; }

        /// <summary>
        /// Points the signature client at the site's service and connects it; a failure is logged
        /// and leaves the client unconnected.
        /// </summary>
        public void Initialize()
        {
            try
            {
                UnifiedSignatureClient.UnifiedSignatureClientType = UnifiedSignatureServiceClientType.UnifiedSignatureXBannerClient;
                UnifiedSignatureClient.UnifiedSignatureClientName = "XtraBanner Configuration Point";
                UnifiedSignatureClient.UnifiedSignatureClientServiceAddress = _serviceAddress;
                UnifiedSignatureClient.UnifiedSignatureClientServicePort = _servicePort;
                UnifiedSignatureClient.UnifiedSignatureClientFileTransferServicePort = _fileTransferServicePort;
                UnifiedSignatureClient.Warmup();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, $"XtraBannerSignatureClient.Initialize (site {SiteId})", EventSeverity.Error);
            }
        }

        /// <summary>
        /// The published signatures, with their HTML and downloaded image files; null when the
        /// service could not be asked.
        /// </summary>
        public List<XtraBannerSignature> GetXtraBannerSignatures()
        {
            var actions = UnifiedSignatureClient.UnifiedSignatureClientActions;
            var eMailSignatures = actions?.GetEMailSignatures();
            if (eMailSignatures == null) return null;

            var signatures = new List<XtraBannerSignature>();
            foreach (var eMailSignature in eMailSignatures.Where(s => s.EMailSignatureIsPublished))
            {
                actions.DownloadEMailSignature(eMailSignature);
                var imageFiles = (eMailSignature.EMailSignatureFiles ?? new List<EMailSignatureFile>())
                    .Where(f => f.EMailSignatureFileType == UnifiedSignatureServiceEmailSignatureFileType.ImageFile)
                    .Select(f => actions.GetLocalEmailSignatureFileFullName(f))
                    .Where(f => f != null && File.Exists(f))
                    .ToList();

                signatures.Add(new XtraBannerSignature
                {
                    XtraBannerSignatureId = eMailSignature.EMailSignatureItemId,
                    XtraBannerSignatureUsn = eMailSignature.EMailSignatureItemUsn,
                    XtraBannerSignatureLastChanged = eMailSignature.EMailSignatureItemLastChanged,
                    XtraBannerSignatureName = eMailSignature.EMailSignatureName,
                    XtraBannerSignatureLanguage = eMailSignature.EMailSignatureLanguage?.EMailSignatueLanguageCode,
                    XtraBannerSignatureFiles = imageFiles,
                    XtraBannerSignatureSize = eMailSignature.EMailSignatureTotalLength,
                    XtraBannerSignatureDatePublished = eMailSignature.EMailSignatureDatePublished,
                    XtraBannerSignatureHtmlContent = actions.GetXtraBannerEmailSignatureHtml(eMailSignature)
                });
            }

            return signatures;
        }

        /// <summary>
        /// The users of the service's data source with their attributes; null when the service
        /// could not be asked.
        /// </summary>
        public DataSourceCache GetDataSourceContents()
        {
            var users = UnifiedSignatureClient.UnifiedSignatureClientActions?.GetAllUsersAndData();
            if (users == null) return null;

            var now = DateTime.Now;
            var cache = new DataSourceCache
            {
                LastSyncAttempt = now,
                LastSuccessfulSync = now,
                LastResult = $"Fetched {users.Count} users from the signature service data source."
            };
            foreach (var user in users)
                cache.DataSource[user.Key] = user.Value;
            return cache;
        }

        /// <summary>
        /// Unsubscribes the signature client; a failure (a service never reached or gone) is logged.
        /// </summary>
        public void Dispose()
        {
            try
            {
                UnifiedSignatureClient.Dispose();
            }
            catch (Exception ex)
            {
                Logger.Instance.WriteException(ex, $"XtraBannerSignatureClient.Dispose (site {SiteId})", EventSeverity.Error);
            }
        }
    }
}
