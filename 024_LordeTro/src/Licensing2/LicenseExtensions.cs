/*
 * Turns License2 objects into LicenseInfo results and swaps in a new license code.
 * BuildLicenseInfo copies the license fields. ReplaceLicense tries a code against each module's
 * validation key, saves and registers the first license that activates, and fills its info with
 * the units the provider lists for that module.
 */
namespace Licensing2
{
    using System.Collections.Generic;
    using LordeTro.Shared.Infrastructure.Models;
    using LordeTro.Signatures.Common;

    /// <summary>
    /// 提供许可信息对象的扩展方法集合.
    /// </summary>
    internal static class LicenseExtensions
    {
        internal static LicenseInfo BuildLicenseInfo(this License2 licenseInfoFile)
        {
            // Copies fields one to one, with a few changing name on the way: IsTrialVersion
            // becomes IsEvaluationLicense, ExpireTime becomes DateExpires and TrialDays becomes
            // MaxUsageDays.
            LicenseInfo result = new LicenseInfo();
            result.BaseInfo = licenseInfoFile.BaseInfo;
            result.BannerAreas = licenseInfoFile.BannerAreas;
            result.IsEvaluationLicense = licenseInfoFile.IsTrialVersion;
            result.MacAddress = licenseInfoFile.MacAddress;
            result.MonitorCount = licenseInfoFile.MonitorCount;
            result.NotExternalDisplayFlag = licenseInfoFile.NotExternalDisplayFlag;
            result.CompanyName = licenseInfoFile.CompanyName;
            result.CpSerialNo = licenseInfoFile.CpSerialNo;
            result.HasLicenseServerLicense = licenseInfoFile.HasLicenseServerLicense;
            result.RouterIpAddress = licenseInfoFile.RouterIpAddress;
            result.ClientProductId = licenseInfoFile.ClientProductId;
            result.ProductVersion = licenseInfoFile.ProductVersion;
            result.DateExpires = licenseInfoFile.ExpireTime;
            result.MaxUsageDays = licenseInfoFile.TrialDays;
            return result;
        }

        /// <summary>
        /// Gives the licence code to the first module whose validation key accepts it, stores it
        /// for that module and returns its licence info with the module's counted units. A code
        /// no module accepts changes nothing.
        /// </summary>
        internal static LicenseInfo ReplaceLicense(string newLicense, LicenseModule[] modules, Dictionary<string, License2> licenses, ILicenseProvider provider)
        {
            foreach (LicenseModule module in modules)
            {
                // Each attempt builds a fresh License2 in the Paused stage with the module's key;
                // IsActivated alone decides acceptance, and modules are tried in array order.
                var license = new License2(ProcessingStage.Paused, module.ValidationKey) { CurrentLicenseStr = newLicense };
                if (!license.IsActivated())
                {
                    continue;
                }

                // The settings path is set before the save, and the dictionary entry keyed by
                // module name is overwritten, replacing any license held for that module.
                license.ServiceSettingsFilePath = module.ServiceSettingsFile;
                license.SaveCurrentLicenseToFile();
                licenses[module.Name] = license;

                LicenseInfo result = license.BuildLicenseInfo();
                result.LicenseStatusCode = license.Status;
                result.LicenseStatusMessage = $"License code accepted for module '{module.DisplayName}'.";
                // Every unit name the provider lists for the module is resolved against the new
                // license and added.
                foreach (string unitName in provider.GetLicenseUnitNames(module.Name))
                {
                    result.LicenseUnits.Add(provider.GetLicenseUnit(module.Name, unitName, license));
                }

                return result;
            }

            // Reached when modules is empty or none accepts the code; in that case licenses is
            // left untouched.
            return new LicenseInfo
            {
                LicenseStatusCode = LicenseInfo.Status.SignatureInvalid,
                LicenseStatusMessage = "The license code is not valid for any module."
            };
        }
    }
}
