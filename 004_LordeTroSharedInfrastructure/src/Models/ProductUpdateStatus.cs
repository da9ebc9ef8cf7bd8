using System;

namespace LordeTro.Shared.Infrastructure.Models
{
    public enum VersionCheckStatus
    {
        NoNewUpdates,
        UpdatesAvailable,
        ConnectionError
    }

    /// <summary>
    /// What ProductInfo.CheckForUpdates found at the version-check address.
    /// </summary>
    public class ProductUpdateStatus
    {
        public VersionCheckStatus Status { get; set; }

        public Version LatestOnlineVersion { get; set; }

        public string LatestChangesDescription { get; set; }
    }
}
