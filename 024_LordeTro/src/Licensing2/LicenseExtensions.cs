namespace Licensing2
{
    using LordeTro.Shared.Infrastructure.Models;
    using LordeTro.Signatures.Common;

    /// <summary>
    /// 提供许可信息对象的扩展方法集合.
    /// </summary>
    internal static class LicenseExtensions
    {
        internal static LicenseInfo BuildLicenseInfo(this License2 licenseInfoFile)
        {
            LicenseInfo result = new LicenseInfo();
            result.BaseInfo = licenseInfoFile.BaseInfo;
            result.BannerAreas = licenseInfoFile.BannerAreas;
            result.IsTrialVersion = licenseInfoFile.IsTrialVersion;
            result.MacAddress = licenseInfoFile.MacAddress;
            result.MonitorCount = licenseInfoFile.MonitorCount;
            result.NotExternalDisplayFlag = licenseInfoFile.NotExternalDisplayFlag;
            result.CompanyName = licenseInfoFile.CompanyName;
            result.CpSerialNo = licenseInfoFile.CpSerialNo;
            result.HasLicenseServerLicense = licenseInfoFile.HasLicenseServerLicense;
            result.RouterIpAddress = licenseInfoFile.RouterIpAddress;
            result.ClientProductId = licenseInfoFile.ClientProductId;
            result.ProductVersion = licenseInfoFile.ProductVersion;
            result.ExpireTime = licenseInfoFile.ExpireTime;
            result.TrialDays = licenseInfoFile.TrialDays;
            return result;
        }
    }
}
